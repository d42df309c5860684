/*
 * Edits a document's summary and keywords and lets two sub-dialogs pick index terms and related
 * document IDs, which are held in fields until OK. On OK the trimmed text is saved first. The
 * terms and related pages are then written only if their sub-dialog was confirmed, against the
 * document the save returned.
 */
using System;
using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// Changes a page's summary, keywords, index terms and related pages, and saves them.
	/// </summary>
	public class RelatedInfo : Form
	{
		private Document _doc;
		private TextBox txtSummary = new TextBox();
		private TextBox txtKeywords = new TextBox();
		/// <summary>
		/// Both stay null until their sub-dialog returns OK; null tells ok_Click to leave the
		/// stored terms or related pages as they are.
		/// </summary>
		private IndexTermCollection _indexTerms = null;
		private int[] _relDocs = null;

		public RelatedInfo(Document doc)
		{
			_doc = doc;
			DialogParts.Frame(this, "Page Information - " + doc.Name, 400, 260);
			DialogParts.Buttons(this, true).Click += new EventHandler(ok_Click);
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 32;
			Button terms = new Button();
			terms.Text = "&Index Terms...";
			terms.Width = 110;
			terms.Click += new EventHandler(terms_Click);
			Button related = new Button();
			related.Text = "&Related Pages...";
			related.Width = 110;
			related.Click += new EventHandler(related_Click);
			buttons.Controls.Add(terms);
			buttons.Controls.Add(related);
			Controls.Add(buttons);
			txtKeywords.Dock = txtSummary.Dock = DockStyle.Top;
			txtKeywords.Multiline = txtSummary.Multiline = true;
			txtSummary.Height = 80;
			txtKeywords.Height = 50;
			txtSummary.Text = doc.Summary;
			txtKeywords.Text = doc.Keywords;
			Controls.Add(txtKeywords);
			DialogParts.Message(this, "Keywords", 24);
			Controls.Add(txtSummary);
			DialogParts.Message(this, "Summary", 24);
		}

		public Document EditedDocument
		{
			get { return _doc; }
		}

		private void terms_Click(object sender, EventArgs e)
		{
			EditIndexTerms fm = new EditIndexTerms(_doc, _indexTerms);
			if (fm.ShowDialog(this) == DialogResult.OK)
				_indexTerms = fm.SelectedTerms;
		}

		private void related_Click(object sender, EventArgs e)
		{
			// A second visit starts from the IDs picked last time rather than the stored ones.
			EditRelDocs fm = new EditRelDocs(_doc, _relDocs ?? _doc.RelatedDocumentsIDs);
			if (fm.ShowDialog(this) == DialogResult.OK)
				_relDocs = fm.SelectedDocumentIDs;
		}

		private void ok_Click(object sender, EventArgs e)
		{
			_doc.Summary = txtSummary.Text.Trim();
			_doc.Keywords = txtKeywords.Text.Trim();
			// The returned document replaces _doc before terms and links are written, so they
			// attach to it, and EditedDocument gives that one too.
			_doc = DocumentController.SaveDocument(_doc, false);
			if (_indexTerms != null)
				IndexTermController.SetTermsForDocument(_indexTerms, _doc);
			if (_relDocs != null)
				DocumentController.AddRelatedTopics(_doc, _relDocs);
		}
	}
}
