using System;
using System.IO;
using System.Windows.Forms;
using Ixbeto.DORVIZA.Config;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// Chooses the page that a link in the editor points to, and the link's text. Links to pages
	/// are written as the page ID and the page extension, as the viewer reads them.
	/// </summary>
	public class EditPageLink : Form
	{
		private PagePicker pagePicker = new PagePicker();
		private TextBox txtText = new TextBox();
		private bool _removeLink = false;

		public EditPageLink(DocumentBase doc, Methodology meth, ContentType docType, string selectedText, string url, bool isImageElement)
		{
			DialogParts.Frame(this, "Link to Page", 300, 420);
			// A link needs a page to point to.
			DialogParts.Buttons(this, true, delegate { return pagePicker.SelectedDocument != null; });
			Button remove = new Button();
			remove.Text = "Remove &Link";
			remove.Dock = DockStyle.Bottom;
			remove.Enabled = !string.IsNullOrEmpty(url);
			remove.Click += new EventHandler(remove_Click);
			Controls.Add(remove);
			pagePicker.Dock = DockStyle.Fill;
			Controls.Add(pagePicker);
			txtText.Dock = DockStyle.Top;
			txtText.Text = selectedText;
			// An image keeps its own markup as the link's content.
			txtText.ReadOnly = isImageElement;
			Controls.Add(txtText);
			DialogParts.Message(this, "Link text:", 28);
			pagePicker.BringToFront();

			int linkedID;
			if (url != null && int.TryParse(Path.GetFileNameWithoutExtension(url.Split('#')[0]), out linkedID)
				&& DocumentController.DocumentExists(linkedID, true))
			{
				pagePicker.BindDocument(new DocumentBase(linkedID));
			}
		}

		public bool RemoveLink
		{
			get { return _removeLink; }
		}

		public string DisplayText
		{
			get { return txtText.Text.Length > 0 || pagePicker.SelectedDocument == null ? txtText.Text : pagePicker.SelectedDocument.Name; }
		}

		public string SelectedUrl
		{
			get { return pagePicker.SelectedDocument == null ? null : pagePicker.SelectedDocument.ID + Settings.DORVIZAFileExtension; }
		}

		private void remove_Click(object sender, EventArgs e)
		{
			_removeLink = true;
			DialogResult = DialogResult.OK;
		}
	}
}
