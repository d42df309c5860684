using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// A bare form that only sets its size and name. It has no controls of its own.
	/// </summary>
	public class MainBackgroundForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		public MainBackgroundForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The null check is needed: InitializeComponent never creates components, so the
				// field stays null.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(928, 383);
			this.Name = "MainBackgroundForm";
			this.Text = "MainBackgroundForm";
		}
		#endregion

		private void pnlDocView_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		
		}
	}
}
