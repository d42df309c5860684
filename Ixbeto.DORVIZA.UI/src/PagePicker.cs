/*
 * Lets the user pick a page from a content tree and reports the choice through ContentSelected. On
 * load it fills the tree from ContentTreeController. When the tree finishes loading, it expands to
 * a page already bound with BindDocument, selects the first node, or clears the selection. Tree
 * selections pass through bindDoc, which stores them for SelectedDocument before the event is
 * raised.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Ixbeto.DORVIZA.UI;

namespace Ixbeto.DORVIZA.UI
{
	public class PagePicker : System.Windows.Forms.UserControl
	{
		private Ixbeto.DORVIZA.UI.ContentTree cTree;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private bool _showDetails = true;
		private DocumentBase _selDoc = null;

		public event ContentSelectedEventHandler ContentSelected = null;
		protected internal void OnContentSelected(ContentSelectedEventArgs args) {
			if (ContentSelected != null)
				ContentSelected(args);
		}

		/// <summary>
		/// A null document is ignored and the previous selection stays; otherwise the tree expands
		/// to show the page.
		/// </summary>
		public void BindDocument(DocumentBase doc) {
			if (doc != null) {
				this.bindDoc(doc);
				cTree.ExpandToDocument(doc);
			}
		}

		/// <summary>
		/// _selDoc is set before the lookup, so it keeps the document even when GetDocument throws
		/// DocumentNotFoundException. The lookup's result is discarded, and a null document skips
		/// it.
		/// </summary>
		void bindDoc(DocumentBase doc) {
			_selDoc = doc;
			try {
				if (doc != null) {
					DocumentController.GetDocument(doc.ID);
				}
			} catch (DocumentNotFoundException ex) {
				throw ex;
			}
		}

		public DocumentBase SelectedDocument {
			get { return _selDoc; }
		}

		public bool ShowPageDetails {
			get { return _showDetails; }
			set { _showDetails = value; }
		}

		public PagePicker()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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
			this.cTree = new Ixbeto.DORVIZA.UI.ContentTree();
			this.SuspendLayout();
			// 
			// cTree
			// 
			this.cTree.AllowDragDrop = false;
			this.cTree.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.cTree.BackColor = System.Drawing.Color.White;
			this.cTree.HideSelection = false;
			this.cTree.IsTrial = true;
			this.cTree.Location = new System.Drawing.Point(3, 8);
			this.cTree.ManageMode = true;
			this.cTree.Name = "cTree";
			this.cTree.PagesEditable = false;
			this.cTree.Size = new System.Drawing.Size(208, 288);
			this.cTree.TabIndex = 1;
			this.cTree.ContentSelected += new Ixbeto.DORVIZA.ContentSelectedEventHandler(this.cTree_ContentSelected);
			this.cTree.ContentLoaded += new System.EventHandler(this.cTree_ContentLoaded);
			// 
			// PagePicker
			// 
			this.Controls.Add(this.cTree);
			this.Name = "PagePicker";
			this.Size = new System.Drawing.Size(216, 300);
			this.Load += new System.EventHandler(this.PagePicker_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// In design mode the tree stays empty. At run time all nodes load under a wait cursor.
		/// </summary>
		private void PagePicker_Load(object sender, System.EventArgs e) {
			if (this.DesignMode) return;

			this.Cursor = Cursors.WaitCursor;
			cTree.LoadNodes(ContentTreeController.GetNodes());
			cTree.Refresh();
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Records the tree's choice before forwarding the same arguments to subscribers.
		/// </summary>
		private void cTree_ContentSelected(ContentSelectedEventArgs e) {
			this.bindDoc(e.Content);
			OnContentSelected(e);
		}

		private void cTree_ContentLoaded(object sender, EventArgs e) {
			// A page bound before the tree loaded stays chosen, and is shown.
			if (_selDoc != null) {
				cTree.ExpandToDocument(_selDoc);
			}
			// Get the first Document
			else if (cTree.HasNodes) {
				cTree.SelectFirst();
			}
			else {
				// With no nodes, the selection is cleared and listeners receive null content.
				this.bindDoc(null);
				OnContentSelected(new ContentSelectedEventArgs((DocumentBase)null));
			}
		}
	}
}
