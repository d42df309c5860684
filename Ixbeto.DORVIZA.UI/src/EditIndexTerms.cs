/*
 * Shows every index term as a checkable list in a dialog, pre-checking the terms the document
 * already has and any terms the caller passed in. Load calls bindIndexTerms, and the create and
 * delete handlers call it again to rebuild the items from IndexTermController while keeping the
 * user's checks. Creates, renames and deletes are written to the store at once, not when Done is
 * clicked. Done copies the checked terms into _selTerms, which SelectedTerms hands back to the
 * caller.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// Checks which index terms apply to a document and lets the user create, rename or delete
	/// terms. The caller reads SelectedTerms after the dialog closes.
	/// </summary>
	public class EditIndexTerms : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView lvTerms;
		private System.Windows.Forms.ColumnHeader colTerm;
		private System.Windows.Forms.Button btnSave;
		/// <summary>
		/// Terms to check on the first bind. Done replaces them with the checked set.
		/// </summary>
		private IndexTermCollection _selTerms;
		private System.Windows.Forms.Label lblAddIndexTerm;
		private System.Windows.Forms.TextBox txtNewTerm;
		private System.Windows.Forms.Button btnAddTerm;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.GroupBox gbAddTerm;
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.ErrorProvider errProvider;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Its terms are pre-checked, and its ID is passed to the in-use check when deleting terms.
		/// </summary>
		private DocumentBase _srcDoc;

		/// <summary>
		/// terms may be null. When given, its terms are checked in addition to those the document
		/// already has.
		/// </summary>
		public EditIndexTerms(DocumentBase doc, IndexTermCollection terms)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			_selTerms = terms;
			_srcDoc = doc;
		}

		/// <summary>
		/// Rebuilds every item from the store, so the earlier selection is lost. The new items are
		/// unselected, which is why Delete ends up disabled.
		/// </summary>
		private void bindIndexTerms(DocumentBase doc)
		{
			// A rebind, after a term is added or deleted, keeps the terms the user has checked.
			IndexTermCollection checkedTerms = lvTerms.Items.Count > 0 ? getSelectedTerms() : null;
			lvTerms.Items.Clear();
			// Each term in the store becomes one list item. docTerms holds those already applied
			// to this document.
			IndexTermCollection allTerms = IndexTermController.ListTerms();
			IndexTermCollection docTerms = IndexTermController.GetTermsForDocument(doc);
			foreach (IndexTerm term in allTerms)
			{
				IndexTermListItem li = new IndexTermListItem(term);
				lvTerms.Items.Add(li);
				if (checkedTerms != null)
				{
					// BinarySearch gives a reliable answer only on a sorted collection, so each
					// collection is sorted before it is searched. An index of zero or more means a
					// match.
					checkedTerms.Sort();
					li.Checked = checkedTerms.BinarySearch(term) >= 0;
					// On a rebind the user's checks win. The document's terms and _selTerms are
					// skipped, so a term the user unchecked stays unchecked.
					continue;
				}
				//mark if applied
				docTerms.Sort();
				int found = docTerms.BinarySearch(term);
				if (found >= 0)
					li.Checked = true;
				// The two searches can only add checks. A term on the document but not in
				// _selTerms is still checked by the first search.
				if (_selTerms != null)
				{
					_selTerms.Sort();
					found = _selTerms.BinarySearch(term);
					if (found >= 0)
						li.Checked = true;
				}
			}
			btnDelete.Enabled = (lvTerms.SelectedItems.Count > 0);
		}

		/// <summary>
		/// Only checked items count, so an initial term the user unchecks is dropped.
		/// </summary>
		private IndexTermCollection getSelectedTerms()
		{
			IndexTermCollection terms = new IndexTermCollection();
			foreach (IndexTermListItem li in lvTerms.Items)
			{
				if (li.Checked)
					terms.Add(li.Term);
			}
			return terms;
		}

		/// <summary>
		/// Until Done is clicked this is whatever the constructor received. A caller that passed
		/// null and closes without Done gets null.
		/// </summary>
		public IndexTermCollection SelectedTerms 
		{
			get
			{
				return _selTerms;
			}
			set
			{
				_selTerms = value;
			}
		}
		/// <summary>
		/// Highlights, checks and scrolls to the item for the given term, so a newly created term
		/// is both visible and applied.
		/// </summary>
		private void scrollToTerm(IndexTerm term)
		{
			foreach (IndexTermListItem li in lvTerms.Items)
			{
				// Matches by ID because every rebind creates new item and term objects.
				if (li.Term.ID == term.ID)
				{
					li.Selected = true;
					li.Focused = true;
					li.Checked = true;
					li.EnsureVisible();
					break;
				}
			}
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EditIndexTerms));
            this.lvTerms = new System.Windows.Forms.ListView();
            this.colTerm = new System.Windows.Forms.ColumnHeader();
            this.btnSave = new System.Windows.Forms.Button();
            this.lblAddIndexTerm = new System.Windows.Forms.Label();
            this.txtNewTerm = new System.Windows.Forms.TextBox();
            this.btnAddTerm = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.gbAddTerm = new System.Windows.Forms.GroupBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.errProvider = new System.Windows.Forms.ErrorProvider();
            this.gbAddTerm.SuspendLayout();
            this.SuspendLayout();
            // 
            // lvTerms
            // 
            this.lvTerms.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvTerms.CheckBoxes = true;
            this.lvTerms.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                        this.colTerm});
            this.lvTerms.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvTerms.HideSelection = false;
            this.lvTerms.LabelEdit = true;
            this.lvTerms.Location = new System.Drawing.Point(24, 40);
            this.lvTerms.Name = "lvTerms";
            this.lvTerms.Size = new System.Drawing.Size(280, 256);
            this.lvTerms.TabIndex = 0;
            this.lvTerms.View = System.Windows.Forms.View.Details;
            this.lvTerms.Resize += new System.EventHandler(this.lvTerms_Resize);
            this.lvTerms.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvTerms_AfterLabelEdit);
            this.lvTerms.SelectedIndexChanged += new System.EventHandler(this.lvTerms_SelectedIndexChanged);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.BackColor = System.Drawing.Color.White;
            this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSave.Location = new System.Drawing.Point(448, 280);
            this.btnSave.Name = "btnSave";
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "&Done";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // lblAddIndexTerm
            // 
            this.lblAddIndexTerm.Location = new System.Drawing.Point(10, 12);
            this.lblAddIndexTerm.Name = "lblAddIndexTerm";
            this.lblAddIndexTerm.Size = new System.Drawing.Size(182, 16);
            this.lblAddIndexTerm.TabIndex = 0;
            this.lblAddIndexTerm.Text = "Create Index Term:";
            this.lblAddIndexTerm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtNewTerm
            // 
            this.txtNewTerm.Location = new System.Drawing.Point(10, 32);
            this.txtNewTerm.MaxLength = 250;
            this.txtNewTerm.Name = "txtNewTerm";
            this.txtNewTerm.Size = new System.Drawing.Size(192, 20);
            this.txtNewTerm.TabIndex = 1;
            this.txtNewTerm.Text = "";
            this.txtNewTerm.Validating += new System.ComponentModel.CancelEventHandler(this.txtNewTerm_Validating);
            this.txtNewTerm.Validated += new System.EventHandler(this.txtNewTerm_Validated);
            this.txtNewTerm.TextChanged += new System.EventHandler(this.txtNewTerm_TextChanged);
            // 
            // btnAddTerm
            // 
            this.btnAddTerm.BackColor = System.Drawing.Color.White;
            this.btnAddTerm.Enabled = false;
            this.btnAddTerm.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAddTerm.Location = new System.Drawing.Point(10, 62);
            this.btnAddTerm.Name = "btnAddTerm";
            this.btnAddTerm.TabIndex = 2;
            this.btnAddTerm.Text = "<< &Create";
            this.btnAddTerm.Click += new System.EventHandler(this.btnAddTerm_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.BackColor = System.Drawing.Color.White;
            this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDelete.Location = new System.Drawing.Point(321, 160);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(112, 23);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Text = "Delete Index &Term";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // gbAddTerm
            // 
            this.gbAddTerm.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gbAddTerm.Controls.Add(this.txtNewTerm);
            this.gbAddTerm.Controls.Add(this.lblAddIndexTerm);
            this.gbAddTerm.Controls.Add(this.btnAddTerm);
            this.gbAddTerm.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbAddTerm.Location = new System.Drawing.Point(313, 40);
            this.gbAddTerm.Name = "gbAddTerm";
            this.gbAddTerm.Size = new System.Drawing.Size(217, 93);
            this.gbAddTerm.TabIndex = 1;
            this.gbAddTerm.TabStop = false;
            // 
            // lblInfo
            // 
            this.lblInfo.Location = new System.Drawing.Point(24, 8);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(504, 32);
            this.lblInfo.TabIndex = 5;
            this.lblInfo.Text = "Select the Index Terms that are related to this page. You may also create new Ind" +
                "ex Terms by using the “Create Index Term” field";
            // 
            // errProvider
            // 
            this.errProvider.ContainerControl = this;
            // 
            // EditIndexTerms
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte) (236)), ((System.Byte) (233)), ((System.Byte) (216)));
            this.ClientSize = new System.Drawing.Size(536, 311);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.lvTerms);
            this.Controls.Add(this.gbAddTerm);
            this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(544, 344);
            this.Name = "EditIndexTerms";
            this.ShowInTaskbar = false;
            this.Text = "Index Terms";
            this.Load += new System.EventHandler(this.EditIndexTerms_Load);
            this.gbAddTerm.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		private void EditIndexTerms_Load(object sender, System.EventArgs e)
		{
			bindIndexTerms(_srcDoc);

		}

		private void lvTerms_Resize(object sender, System.EventArgs e)
		{
			// Keeps the single, headerless column as wide as the list, less 19 pixels, whenever
			// the list resizes.
			colTerm.Width = lvTerms.Width - 19;
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Done replaces the selection with the checked items. Closing any other way keeps the
			// terms passed in.
			_selTerms = getSelectedTerms();
		}

		private void btnAddTerm_Click(object sender, System.EventArgs e)
		{
			// The existence check and the create both use the trimmed text, so surrounding spaces
			// cannot produce a second copy of a name.
			if (IndexTermController.TermExists(txtNewTerm.Text.Trim(), true))
			{
				MessageBox.Show("That index term already exists in the database.");
				return;
			}
			IndexTerm term = IndexTermController.CreateTerm(txtNewTerm.Text.Trim(), true);
			// The rebind has to come first: only then does the new term have an item that
			// scrollToTerm can find by ID.
			bindIndexTerms(_srcDoc);
			scrollToTerm(term);
		}

		private void lvTerms_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			// Label is null when the edit ends without a change.
			if (e.Label == null)
			{
				e.CancelEdit = true;
				return;
			}
			// Brackets are refused here as they are in txtNewTerm_Validating, but the edit is
			// cancelled with no message.
			if (e.Label.IndexOf("[") > -1 || e.Label.IndexOf("]") > -1)
			{
				e.CancelEdit = true;
				return;
			}
			if (e.Label == null || e.Label.Trim() == String.Empty)
			{
				e.CancelEdit = true;
				return;
			}
			
			string termName = e.Label.Trim();
			// Uses the same 250-character cap as the text box. Longer names are cut short, not
			// rejected.
			if (termName.Length > 250)
				termName = termName.Substring(0,250);
			// On a name clash the item text is restored from the stored term and the edit is
			// cancelled, so the list never shows an unsaved name.
			if (IndexTermController.TermExists(termName, true))
			{
				MessageBox.Show("That index term already exists in the database.");
				lvTerms.Items[e.Item].Text = ((IndexTermListItem)lvTerms.Items[e.Item]).Term.Term;
				e.CancelEdit = true;
				return;
			}
			// The rename is saved immediately and stays even if the dialog is later closed without
			// Done.
			IndexTermListItem li = (IndexTermListItem)lvTerms.Items[e.Item];
			li.Term.Term = termName;
			li.Text = termName;
			IndexTermController.SaveTerm(li.Term);
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			// All or nothing: if any selected term is used by a document other than this one, none
			// are deleted.
			bool _found = false;
			foreach (IndexTermListItem li in lvTerms.SelectedItems)
			{
				// This document's ID is passed in, so a term that only this document uses can
				// still be deleted.
				if (li.Term.HasOtherDocuments(_srcDoc.ID))
					_found = true;
			}
			if (_found)
			{
				MessageBox.Show("This term has documents associated with it in one or more methodologies, and cannot be deleted.");
				return;
			}
			// Deletes go to the store immediately and cannot be undone by closing the dialog.
			foreach (IndexTermListItem li in lvTerms.SelectedItems)
			{
				IndexTermController.DeleteTerm(li.Term);
			}
			// The rebind drops the deleted items and keeps the checks on the remaining ones.
			bindIndexTerms(_srcDoc);
		}

		private void lvTerms_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Delete follows the highlighted items, not the checked ones.
			btnDelete.Enabled = (lvTerms.SelectedItems.Count > 0);
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{

		}

		private void txtNewTerm_TextChanged(object sender, System.EventArgs e)
		{
			// Text that is empty or only spaces leaves Create disabled, so btnAddTerm_Click never
			// gets an empty trimmed name.
			btnAddTerm.Enabled = (txtNewTerm.Text.Trim() != String.Empty);
		}

		private void txtNewTerm_Validated(object sender, System.EventArgs e)
		{
			//remove error
			errProvider.SetError(txtNewTerm, String.Empty);
		}

		private void txtNewTerm_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			//reject brackets
			string chk = txtNewTerm.Text;
			// The untrimmed text is checked, so a bracket anywhere blocks leaving the box.
			if (chk.IndexOfAny(new char[] {'[',']'}) > -1)
			{
				errProvider.SetError(txtNewTerm, "Characters '[' and ']' are not allowed in the index term name.");
				// Cancelling keeps focus in the box until the brackets are removed. Validated then
				// clears the error.
				e.Cancel = true;
				txtNewTerm.SelectAll();
			}
		}
	}

	/// <summary>
	/// Holds the term it shows. The text is copied from term.Term only once, so a rename must also
	/// set Text.
	/// </summary>
	public class IndexTermListItem : ListViewItem 
	{
		/// <summary>
		/// Lets the handlers cast a list item back to its term to reach the term's ID and name.
		/// </summary>
		IndexTerm _term;
		public IndexTermListItem(IndexTerm term) : base(term.Term)
		{
			_term = term;
		}
		public IndexTerm Term
		{
			get
			{
				return _term;
			}
			set
			{
				_term = value;
			}
		}
	}
}
