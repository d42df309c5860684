/*
 * Edits a page's list of related page IDs. The constructor lists each given ID whose page still
 * exists. Add copies the picker's current page into the list unless its ID is already there, and
 * Remove drops the selected entry. SelectedDocumentIDs reads the list back as IDs in list order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// Chooses the pages related to a page: pick one in the page tree and add it, or remove one
	/// from the list.
	/// </summary>
	public class EditRelDocs : Form
	{
		private PagePicker pagePicker = new PagePicker();
		private ListBox lbRelated = new ListBox();

		public EditRelDocs(DocumentBase doc, int[] relDocs)
		{
			DialogParts.Frame(this, "Related Pages", 460, 340);
			Button ok = DialogParts.Buttons(this, true);
			pagePicker.Dock = DockStyle.Left;
			lbRelated.Dock = DockStyle.Fill;
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Left;
			buttons.Width = 90;
			buttons.FlowDirection = FlowDirection.TopDown;
			Button add = new Button();
			add.Text = "&Add >>";
			add.Click += new EventHandler(add_Click);
			Button remove = new Button();
			remove.Text = "<< &Remove";
			remove.Click += new EventHandler(remove_Click);
			buttons.Controls.Add(add);
			buttons.Controls.Add(remove);
			Controls.Add(lbRelated);
			Controls.Add(buttons);
			Controls.Add(pagePicker);
			// Bringing the list to the front makes it dock last, so Fill takes only what the
			// left-docked picker and button column leave.
			lbRelated.BringToFront();
			// The button row is laid out first, across the whole width.
			ok.Parent.SendToBack();

			if (relDocs != null)
			{
				foreach (int id in relDocs)
				{
					// IDs of pages that no longer exist are dropped, so the result can be shorter
					// than relDocs.
					if (DocumentController.DocumentExists(id, true))
						lbRelated.Items.Add(new DocumentItem(new DocumentBase(id)));
				}
			}
		}

		public int[] SelectedDocumentIDs
		{
			get
			{
				ArrayList ids = new ArrayList();
				foreach (DocumentItem item in lbRelated.Items)
					ids.Add(item.Document.ID);
				// ToArray with typeof(int) produces an int array; an empty list gives an empty
				// array, not null.
				return (int[])ids.ToArray(typeof(int));
			}
		}

		private void add_Click(object sender, EventArgs e)
		{
			DocumentBase doc = pagePicker.SelectedDocument;
			if (doc == null)
				return;
			foreach (DocumentItem item in lbRelated.Items)
			{
				// The match is by ID, so adding a page that is already listed does nothing.
				if (item.Document.ID == doc.ID)
					return;
			}
			lbRelated.Items.Add(new DocumentItem(doc));
		}

		private void remove_Click(object sender, EventArgs e)
		{
			if (lbRelated.SelectedItem != null)
				lbRelated.Items.Remove(lbRelated.SelectedItem);
		}

		private class DocumentItem
		{
			public DocumentBase Document;

			public DocumentItem(DocumentBase doc)
			{
				Document = doc;
			}

			/// <summary>
			/// The ListBox shows each entry through this text, the page's name.
			/// </summary>
			public override string ToString()
			{
				return Document.Name;
			}
		}
	}
}
