/*
 * Lists the names of the pages linking to a document, below one or two messages, with a sub-pages
 * checkbox that starts hidden; callers reveal it and read or preset its state through the two
 * properties.
 */
using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// Asks to confirm a change that breaks links to a page, listing the pages that hold them.
	/// </summary>
	public class LinksWarning : Form
	{
		private CheckBox chkSubPages = new CheckBox();

		public LinksWarning(string message, string linkMessage, DocumentBase doc, DocumentBaseCollection linkedFrom)
		{
			DialogParts.Frame(this, "Linked Page - " + doc.Name, 420, 300);
			DialogParts.Buttons(this, true);
			ListBox pages = new ListBox();
			pages.Dock = DockStyle.Fill;
			foreach (DocumentBase page in linkedFrom)
				pages.Items.Add(page.Name);
			Controls.Add(pages);
			chkSubPages.Text = "Include sub pages";
			chkSubPages.Dock = DockStyle.Top;
			chkSubPages.Visible = false;
			Controls.Add(chkSubPages);
			DialogParts.Message(this, linkMessage, linkMessage.Length > 0 ? 60 : 0);
			DialogParts.Message(this, message, 60);
			// Brought to the front last so the Fill-docked list is laid out after the other docked
			// controls and takes only the space they leave.
			pages.BringToFront();
		}

		public bool ShowSubPagesCheckbox
		{
			set { chkSubPages.Visible = value; }
		}

		public bool ProcessSubPages
		{
			get { return chkSubPages.Checked; }
			set { chkSubPages.Checked = value; }
		}
	}
}
