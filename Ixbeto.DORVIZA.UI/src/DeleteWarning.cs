using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// Asks to confirm a page deletion, and whether its sub pages go with it.
	/// </summary>
	public class DeleteWarning : Form
	{
		private CheckBox chkDeleteChildren = new CheckBox();

		public DeleteWarning(string message)
		{
			DialogParts.Frame(this, "Delete Page", 380, 150);
			DialogParts.Buttons(this, true);
			chkDeleteChildren.Text = "Delete sub pages too";
			chkDeleteChildren.Dock = DockStyle.Top;
			chkDeleteChildren.Padding = new Padding(8, 0, 0, 0);
			Controls.Add(chkDeleteChildren);
			DialogParts.Message(this, message, 80);
		}

		public bool DeleteChildPages
		{
			get { return chkDeleteChildren.Checked; }
			set { chkDeleteChildren.Checked = value; }
		}

		public bool ShowDeleteChildPages
		{
			set { chkDeleteChildren.Visible = value; }
		}
	}
}
