namespace Ixbeto.DORVIZA.UI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Label that adjusts its height to fit its text.
	/// </summary>
	public class AutoSizeLabel : System.Windows.Forms.Label
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AutoSizeLabel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		// Override the TextChanged method and call
		// ResizeHeight.
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged (e);
			// Only the height follows the text. It is measured wrapped at the current client width
			// and truncated, so a measured 32.5 becomes 32.
			resizeHeight();
		}

		// Override the OnResize method and call
		// ResizeHeight.
		protected override void OnResize(EventArgs e)
		{
			// This also runs when resizeHeight itself sets ClientSize. The width is unchanged, so
			// the second measurement gives the same height.
			base.OnResize (e);
			resizeHeight();
		}

		// Override the OnLayout method and call
		// ResizeHeight.
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout (levent);
			resizeHeight();
		}

		// Calculate the new height for the label
		// based on its contents.
		private void resizeHeight()
		{
			// Create a graphics object to measure the text's width.
			using (Graphics g = this.CreateGraphics())
			{
				// This variable holds how large the text 
				// needs to be when the label is resized.
				SizeF newBounds = g.MeasureString(this.Text, 
					this.Font,
					this.ClientSize.Width);

				// Resize the label to fit the text.
				this.ClientSize = new Size(this.ClientSize.Width, 
					(int)newBounds.Height);
				// Repaints at once so the new size and text show together.
				this.Refresh();
			}
		}

		/// <summary>
		/// Lets callers re-measure without changing the text or the size.
		/// </summary>
		public void ResizeText()
		{
			resizeHeight();
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
