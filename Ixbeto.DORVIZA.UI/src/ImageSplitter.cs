using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// A splitter that can paint an image at its top-left corner.
	/// </summary>
	public class ImageSplitter : System.Windows.Forms.Splitter
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Drawing.Image _image;

		public ImageSplitter()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public System.Drawing.Image SplitterImage
		{
			get
			{
				return _image;
			}
			set
			{
				// Setting the image does not repaint. The new image shows at the next paint.
				_image = value;
			}
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			// Nothing is drawn in design mode or when no image is set. The image is drawn
			// unscaled, so any part larger than the splitter is clipped.
			if ((!this.DesignMode) && (_image != null)) 
			{
				e.Graphics.DrawImage(_image,0,0);
			}
			// The base call comes after the image so that Paint handlers draw on top of it.
			base.OnPaint (e);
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
