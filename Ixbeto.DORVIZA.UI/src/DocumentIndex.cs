/*
 * Two stacked lists make up a keyword index: BindTerms fills the upper list with index terms and
 * stores the methodology. Picking a term asks IndexTermController for that term's documents under
 * the methodology's ID, refills the lower list, and shows the "[None found]" label when nothing
 * comes back. Picking a document raises ContentSelected with that document's content. BindTerms
 * must run before a term is picked, because the term handler reads the stored methodology.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Web;
using Ixbeto.DORVIZA.Data;

namespace Ixbeto.DORVIZA.UI
{
	public class DocumentIndex : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label lblChooseTerm;
		private System.Windows.Forms.Label lblChooseDoc;
		private System.Windows.Forms.ListView lvTerms;
		private System.Windows.Forms.ListView lvDocs;
		private System.Windows.Forms.ColumnHeader colTerm;
		private System.Windows.Forms.ColumnHeader colDocs;
		private System.Windows.Forms.Panel pnlTop;
		private System.Windows.Forms.Panel pnlBottom;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Label lblNoDocs;

		/// <summary>
		/// Set by BindTerms; its ID scopes the document lookup each time a term is picked.
		/// </summary>
		private Methodology _methodology;

		#region Constructors
		public DocumentIndex()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#endregion

		#region Bind
		public void BindTerms(IndexTermCollection terms, Methodology methodology)
		{		
			// A null collection returns early, so the lists and the stored methodology stay as
			// they were.
			if(terms == null)
				return;

			_methodology = methodology;

			// New rows are appended to any rows already there, so call Clear first to replace the
			// list.
			foreach(IndexTerm term in terms)
			{
				lvTerms.SuspendLayout();
				TermListItem item = new TermListItem(term);			
				lvTerms.Items.Add(item);
				lvTerms.ResumeLayout();
			}
		}

		public void Clear()
		{
			lvTerms.Items.Clear();
			lvDocs.Items.Clear();
		}

		#endregion

		#region Events

		/// <summary>
		/// Private backing delegate; the public ContentSelected accessors add and remove handlers
		/// on it.
		/// </summary>
		private event ContentSelectedEventHandler ContentSelectedEvent;
		/// <summary>
		/// Happens when the user selects document content to view.
		/// </summary>
		public event ContentSelectedEventHandler ContentSelected
		{
			add{this.ContentSelectedEvent += value;}
			remove{this.ContentSelectedEvent -= value;}
		}
		protected internal void OnContentSelected(ContentSelectedEventArgs e)
		{
			// With no subscribers the delegate is null and nothing is raised.
			if(ContentSelectedEvent!=null)
				ContentSelectedEvent(e);
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.lblChooseTerm = new System.Windows.Forms.Label();
			this.lvTerms = new System.Windows.Forms.ListView();
			this.colTerm = new System.Windows.Forms.ColumnHeader();
			this.lblChooseDoc = new System.Windows.Forms.Label();
			this.lvDocs = new System.Windows.Forms.ListView();
			this.colDocs = new System.Windows.Forms.ColumnHeader();
			this.pnlTop = new System.Windows.Forms.Panel();
			this.pnlBottom = new System.Windows.Forms.Panel();
			this.lblNoDocs = new System.Windows.Forms.Label();
			this.pnlTop.SuspendLayout();
			this.pnlBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblChooseTerm
			// 
			this.lblChooseTerm.Location = new System.Drawing.Point(8, 8);
			this.lblChooseTerm.Name = "lblChooseTerm";
			this.lblChooseTerm.Size = new System.Drawing.Size(136, 16);
			this.lblChooseTerm.TabIndex = 0;
			this.lblChooseTerm.Text = "Choose a keyword:";
			// 
			// lvTerms
			// 
			this.lvTerms.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.lvTerms.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lvTerms.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					  this.colTerm});
			this.lvTerms.FullRowSelect = true;
			this.lvTerms.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lvTerms.HideSelection = false;
			this.lvTerms.Location = new System.Drawing.Point(8, 24);
			this.lvTerms.MultiSelect = false;
			this.lvTerms.Name = "lvTerms";
			this.lvTerms.Size = new System.Drawing.Size(128, 80);
			this.lvTerms.TabIndex = 1;
			this.lvTerms.View = System.Windows.Forms.View.Details;
			this.lvTerms.SelectedIndexChanged += new System.EventHandler(this.lvTerms_SelectedIndexChanged);
			// 
			// colTerm
			// 
			this.colTerm.Width = 124;
			// 
			// lblChooseDoc
			// 
			this.lblChooseDoc.Location = new System.Drawing.Point(8, 0);
			this.lblChooseDoc.Name = "lblChooseDoc";
			this.lblChooseDoc.Size = new System.Drawing.Size(136, 16);
			this.lblChooseDoc.TabIndex = 0;
			this.lblChooseDoc.Text = "Choose a document:";
			// 
			// lvDocs
			// 
			this.lvDocs.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.lvDocs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lvDocs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					 this.colDocs});
			this.lvDocs.FullRowSelect = true;
			this.lvDocs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lvDocs.HideSelection = false;
			this.lvDocs.Location = new System.Drawing.Point(8, 16);
			this.lvDocs.MultiSelect = false;
			this.lvDocs.Name = "lvDocs";
			this.lvDocs.Size = new System.Drawing.Size(128, 88);
			this.lvDocs.TabIndex = 1;
			this.lvDocs.View = System.Windows.Forms.View.Details;
			this.lvDocs.SelectedIndexChanged += new System.EventHandler(this.lvDocs_SelectedIndexChanged);
			// 
			// colDocs
			// 
			this.colDocs.Width = 124;
			// 
			// pnlTop
			// 
			this.pnlTop.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlTop.Controls.Add(this.lblChooseTerm);
			this.pnlTop.Controls.Add(this.lvTerms);
			this.pnlTop.Location = new System.Drawing.Point(0, 0);
			this.pnlTop.Name = "pnlTop";
			this.pnlTop.Size = new System.Drawing.Size(150, 112);
			this.pnlTop.TabIndex = 2;
			// 
			// pnlBottom
			// 
			this.pnlBottom.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlBottom.Controls.Add(this.lblNoDocs);
			this.pnlBottom.Controls.Add(this.lvDocs);
			this.pnlBottom.Controls.Add(this.lblChooseDoc);
			this.pnlBottom.Location = new System.Drawing.Point(0, 112);
			this.pnlBottom.Name = "pnlBottom";
			this.pnlBottom.Size = new System.Drawing.Size(150, 112);
			this.pnlBottom.TabIndex = 3;
			// 
			// lblNoDocs
			// 
			this.lblNoDocs.BackColor = System.Drawing.SystemColors.Window;
			this.lblNoDocs.ForeColor = System.Drawing.SystemColors.GrayText;
			this.lblNoDocs.Location = new System.Drawing.Point(16, 24);
			this.lblNoDocs.Name = "lblNoDocs";
			this.lblNoDocs.Size = new System.Drawing.Size(112, 72);
			this.lblNoDocs.TabIndex = 2;
			this.lblNoDocs.Text = "[None found]";
			this.lblNoDocs.Visible = false;
			// 
			// DocumentIndex
			// 
			this.Controls.Add(this.pnlTop);
			this.Controls.Add(this.pnlBottom);
			this.Name = "DocumentIndex";
			this.Size = new System.Drawing.Size(150, 224);
			this.Resize += new System.EventHandler(this.DocumentIndex_Resize);
			this.pnlTop.ResumeLayout(false);
			this.pnlBottom.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Fires a content select event when someone clicks on 
		/// a document in the document list.
		/// </summary>
		private void lvDocs_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// do nothing if there are no items to select
			if(lvDocs.SelectedItems.Count == 0)
				return;

			// get the selected item
			ContentListItem item = lvDocs.SelectedItems[0] as ContentListItem;
			// Rows that are not ContentListItem instances are ignored.
			if(item == null)
				return;
	
			// fire the content selected event
			OnContentSelected(new ContentSelectedEventArgs(item.ItemContent));
		}

		private void lvTerms_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// do nothing if there are no items to select
			if(lvTerms.SelectedItems.Count == 0)
				return;
			
			// MultiSelect is off, so the first selected row is the only one.
			TermListItem term = lvTerms.SelectedItems[0] as TermListItem;
			if(term != null)
			{
				// The previous term's documents are removed before the new ones are loaded.
				lvDocs.Items.Clear();
				DocumentBaseCollection docs = IndexTermController.GetDocumentsForTerm(term.ListTerm, _methodology.ID, true);
				if(docs != null)
				{
					foreach(DocumentBase doc in docs)
					{
						ContentListItem item = new ContentListItem(doc);
						this.lvDocs.Items.Add(item);
					}
				}
				
				// hide the no documents message?
				lblNoDocs.Visible = (lvDocs.Items.Count == 0);
			}
		}

		/// <summary>
		/// Splits the control's height between the keyword and document
		/// panels and sizes the list columns to fit.
		/// </summary>
		private void DocumentIndex_Resize(object sender, System.EventArgs e)
		{
			// stop laying out while we make these changes
			SuspendLayout();

			// Integer division, e.g. Height 225 gives two 112-px panels, and the bottom one starts
			// at Y 113, one pixel below the top panel.
			pnlTop.Height = Height / 2;
			pnlBottom.Height = Height / 2;
			
			// adjust the location of the bottom panel to be just below 
			// (with 1 px space) the top panel
			pnlBottom.Location = new Point(0, pnlTop.Location.Y + pnlTop.Height + 1);
			// Each column is kept 21 px narrower than its list, so a 128-px list gets a 107-px
			// column.
			colDocs.Width = lvDocs.Width - 21;
			colTerm.Width = lvTerms.Width - 21;
			ResumeLayout(true);
		}
	}
}
