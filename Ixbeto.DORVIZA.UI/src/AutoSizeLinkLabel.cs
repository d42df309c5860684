using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// A LinkLabel that keeps its width and sets its height to fit the wrapped text.
	/// </summary>
	public class AutoSizeLinkLabel : System.Windows.Forms.LinkLabel
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AutoSizeLinkLabel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Force ourselves to redraw using double buffering
			this.SetStyle(ControlStyles.UserPaint, true);
			// Double buffering reduces flicker, since each text change or resize invalidates the
			// control.
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		protected override void OnTextChanged(EventArgs e) {
			// Height is recalculated before base handlers run, so subscribers see the new size.
			this.resizeHeight();
			base.OnTextChanged (e);
		}

		/// <summary>
		/// Setting ClientSize here raises Resize again; the second pass measures the same width and
		/// height, so the recursion stops. base.OnResize is not called, so Resize subscribers are
		/// not notified.
		/// </summary>
		protected override void OnResize(EventArgs e) {
			this.resizeHeight();
		}

		private void resizeHeight() {
			using (Graphics g = this.CreateGraphics()) {
				// Text wraps at the current client width. For example, text that wraps onto two
				// 15-pixel lines gives a height of about 30; the height is truncated to a whole
				// pixel.
				SizeF size = g.MeasureString(this.Text, this.Font, this.ClientSize.Width);
				this.ClientSize = new Size(this.ClientSize.Width, (int)size.Height);
				this.Invalidate(true);
			}
		}
	
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
