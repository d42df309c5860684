/*
 * Creates a methodology or edits an existing one's name and description, and manages that
 * methodology's pages. The left tree, cTree, shows pages of the edited methodology for the content
 * type chosen in cbCurrentDocType. The right tree, cTargetTree, shows another methodology picked
 * in cbOtherMeths; its pages are copied or moved across by button or drag and drop. Each tree load
 * or change clears _selTreeLoaded or _selOtherTreeLoaded, and the trees' ContentLoaded and
 * ContentChanged handlers set them again; toggleUIEnabled reads these flags and the selected pages
 * to decide which controls work. Changes are reported to listeners through MethodologyChanged.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Ixbeto.DORVIZA;

namespace Ixbeto.DORVIZA.UI
{
    /// <summary>
    /// Summary description for MethManager.
    /// </summary>
    public class MethManager : System.Windows.Forms.Form
    {
        private const string METH_NAME_LABEL = "Content for \"{0}\"";
        /// <summary>
        /// Load assigns these to the copy and move buttons, replacing the designer text, so the
        /// arrows point from the right tree toward the left one.
        /// </summary>
        private const string PAGE_COPY_BUTTON_LABEL = "<< Copy";
        private const string PAGE_MOVE_BUTTON_LABEL = "<< Move";
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnCreate;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblNewMeth;
        private System.Windows.Forms.Panel pnlNewMeth;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Panel pnlSelMeth;
        private System.Windows.Forms.Label lblSelectDocType;
        private System.Windows.Forms.ComboBox cbCurrentDocType;
        private ContentTree cTree;
        private System.Windows.Forms.Panel pnlFooterButtons;		
        private System.Windows.Forms.Button btnSave;

        /// <summary>
        /// True once the left tree has finished loading or applying a change. It is cleared before
        /// any work on that tree, which keeps the tree, its type combo and the page buttons
        /// disabled until a tree event sets it again.
        /// </summary>
        private bool _selTreeLoaded = false;
        /// <summary>
        /// The same flag for the right tree, set by cTargetTree_ContentLoaded.
        /// </summary>
        private bool _selOtherTreeLoaded = false;
        /// <summary>
        /// Methodology being edited. Null means the form is in create mode: toggleEditVisible hides
        /// the page panels, and bindMeth does nothing.
        /// </summary>
        private Methodology _selMeth = null;
        /// <summary>
        /// Source methodology chosen in cbOtherMeths. When its IsCore is true, Move is disabled and
        /// drag and drop copies instead of moving.
        /// </summary>
        private Methodology _selOtherMeth = null;
        /// <summary>
        /// Page selected in the right tree; it is the source for Copy and Move.
        /// </summary>
        private DocumentBase _selOtherMethDoc = null;
        /// <summary>
        /// Page selected in the left tree. Page buttons act on it, and copies and moves land under
        /// it.
        /// </summary>
        private DocumentBase _selMethDoc = null;

        /// <summary>
        /// Content type the left tree was last loaded with. The change handler compares against it
        /// so that picking the same type again does nothing. Copies and moves that have no target
        /// page use it as their top-level type.
        /// </summary>
        private ContentType _selDocType = ContentType.All;
        private ContentType _selOtherDocType = ContentType.All;

        private System.Windows.Forms.Panel pnlOtherMeths;
        private System.Windows.Forms.ComboBox cbOtherMeths;
        private ContentTree cTargetTree;
        private System.Windows.Forms.Button btnCopy;
        private System.Windows.Forms.Button btnMove;
        private System.Windows.Forms.Label lblOtherMeths;
        private System.Windows.Forms.ProgressBar progBar;
        private System.Windows.Forms.Label lblProg;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnNewPage;
        private System.Windows.Forms.Button btnRename;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnMoveUp;
        private System.Windows.Forms.Button btnMoveDown;
        private System.Windows.Forms.Button btnUpLevel;
        private System.Windows.Forms.Button btnDownLevel;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.Label lblSelectDocType2;
        private System.Windows.Forms.ComboBox cbOtherDocType;
        /// <summary>
        /// Name and description as bound by bindMeth. Closing compares the text boxes against these
        /// to decide whether to warn about lost edits.
        /// </summary>
        private string _initialName = string.Empty;
        private string _initialDescription = string.Empty;
        private System.Windows.Forms.ErrorProvider errProvider;
        private System.Windows.Forms.CheckBox chkCopyChildren;

        // Constructor
        public MethManager(Methodology m)
        {
            _selMeth = m;
            InitializeComponent();
            // Subscribes to a static event, so this form's progress bar reacts to every page the
            // controller processes while the form is alive; Dispose lets go of it.
            DocumentController.Progress += new PageProcessedEventHandler(DocumentController_PageProcessed);
        }

        #region Toggle Methods
        /// <summary>
        /// Called with false before blocking work and with true after it. When state is true, each
        /// control is enabled only if its own data precondition also holds, so passing true never
        /// enables a button that cannot act.
        /// </summary>
        private void toggleUIEnabled(bool state)
        {
            // Move is forbidden out of a core methodology, while Copy from it stays allowed.
            bool selOtherMethCore = (_selOtherMeth != null && _selOtherMeth.IsCore);

            btnCancel.Enabled = state;
            btnCreate.Enabled = state;
            txtName.Enabled = state;
            txtDescription.Enabled = state;
            pnlNewMeth.Enabled = state;
            pnlOtherMeths.Enabled = state;
            pnlFooterButtons.Enabled = state;

            // A tree remains disabled until its content has loaded, even when state is true.
            cTree.Enabled = state && _selTreeLoaded;
            cTargetTree.Enabled = state && _selOtherTreeLoaded;
            // Hides the left tree's selection highlight while the form is busy.
            cTree.HideSelection = !state;
            
            cbCurrentDocType.Enabled = state && _selTreeLoaded;
            cbOtherDocType.Enabled = state && _selOtherTreeLoaded;
            cbOtherMeths.Enabled = state && _selOtherTreeLoaded;
            // Move and Copy need a selected source page, a non-empty right tree and both trees
            // loaded.
            btnMove.Enabled = state && !selOtherMethCore && _selOtherMethDoc != null && cTargetTree.HasNodes && _selTreeLoaded && _selOtherTreeLoaded;
            btnCopy.Enabled = state && _selOtherMethDoc != null && cTargetTree.HasNodes && _selTreeLoaded && _selOtherTreeLoaded;

            btnNewPage.Enabled = state;
            btnNewPage.Enabled = state && _selTreeLoaded && _selMeth != null;
            // From here on, state also requires a selected left page, so each page button needs
            // both the form to be idle and a page to be chosen.
            state = (state && _selMethDoc != null);

            btnEdit.Enabled = state && _selTreeLoaded;
            btnRename.Enabled = state && _selTreeLoaded;
            // CanMoveUp and CanMoveDown are asked of the selected page itself, so the first
            // sibling cannot move up and the last cannot move down.
            btnMoveUp.Enabled = state && _selTreeLoaded &&_selMethDoc.CanMoveUp();
            btnMoveDown.Enabled = state && _selTreeLoaded && _selMethDoc.CanMoveDown();
            btnDelete.Enabled = state && _selTreeLoaded;
            // A ParentID above -1 is taken to mean the page has a parent, which is what allows Up
            // Level.
            btnUpLevel.Enabled = state && _selMethDoc.ParentID > -1 && _selTreeLoaded;
            // Down Level is gated on the same CanMoveUp test as Move Up.
            btnDownLevel.Enabled = state && _selMethDoc.CanMoveUp() && _selTreeLoaded;

            // Pumps pending messages so the new enabled states paint before the caller starts work
            // that blocks the UI thread.
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Pass true to show the page management controls and false to show the Create and Cancel
        /// buttons of create mode. The footer with Done appears only once a methodology exists.
        /// </summary>
        private void toggleEditVisible(bool editable)
        {
            btnCancel.Visible = !editable;
            btnCreate.Visible = !editable;
            pnlFooterButtons.Visible = (_selMeth != null);

            pnlSelMeth.Visible = editable;
            btnNewPage.Visible = editable;
            btnEdit.Visible = editable;
            btnRename.Visible = editable;
            btnMoveDown.Visible = editable;
            btnMoveUp.Visible = editable;
            btnDelete.Visible = editable;
            btnMove.Visible = editable;
            btnCopy.Visible = editable;
            btnUpLevel.Visible = editable;
            btnDownLevel.Visible = editable;
            pnlOtherMeths.Visible = editable;
        }

        /// <summary>
        /// Returns early only when the right tree is loaded but the left one is not. Otherwise it
        /// enables the page buttons from the selected page alone, without checking whether the form
        /// is busy.
        /// </summary>
        private void togglePageEditButtons()
        {
            if (!_selTreeLoaded && _selOtherTreeLoaded)
            {
                return;
            }

            bool selCore = (cTree.HasNodes && _selMeth.IsCore);
            bool selected = (_selMethDoc != null);

            btnEdit.Enabled = selected;
            btnRename.Enabled = selected;
            btnMoveUp.Enabled = selected && _selMethDoc.CanMoveUp();
            btnMoveDown.Enabled = selected && _selMethDoc.CanMoveDown();
            btnDelete.Enabled = selected;
            btnUpLevel.Enabled = selected && _selMethDoc.ParentID > -1;
            btnDownLevel.Enabled = selected && _selMethDoc.CanMoveUp();
        }

        /// <summary>
        /// Enables Copy and Move only when both trees are loaded, a source page is selected and the
        /// right tree has nodes. Move also requires the source methodology not to be core.
        /// </summary>
        private void toggleOtherMethButtons()
        {
            bool selected = (_selTreeLoaded && _selOtherTreeLoaded);

            btnMove.Enabled = selected && (_selOtherMethDoc != null) && !_selOtherMeth.IsCore && cTargetTree.HasNodes;
            btnCopy.Enabled = selected && _selOtherMethDoc != null && cTargetTree.HasNodes;
        }

        #endregion

        #region Event Methods
        /// <summary>
        /// Raised after a methodology is created, after Done saves it, and after the left tree
        /// reports a content change.
        /// </summary>
        public event MethodologyChangedEventHandler MethodologyChanged;
        //Method to raise event
        protected internal void OnMethodologyChanged(MethodologyChangedEventArgs e)
        {
            // The null check skips raising the event when nobody has subscribed.
            if (MethodologyChanged != null)
            {
                MethodologyChanged(this, e);
            }
        }
        #endregion

        #region Load/Unload Methods

		/// <summary>
		/// Fills the name, description and heading from m and reloads the left tree, then lists the
		/// other methodologies. A null m returns without touching the UI, as it does in create
		/// mode.
		/// </summary>
		private void bindMeth(Methodology m)
		{
			if (m == null)
			{
				return;
			}

			toggleUIEnabled(false);

			txtName.Text = m.Name;
			txtDescription.Text = m.Description;
            // Recorded here so that a later close can tell whether the user has edited these
            // fields.
            _initialName = m.Name;
            _initialDescription = m.Description;

			lblNewMeth.Text = m.Name;

			// NotSpecified means the type combo has no ContentType selected. In that case the left
			// tree is not loaded and its flag is left unchanged.
			ContentType type = this.getSelectedContentType();
			if (type != ContentType.NotSpecified)
			{
				// The flag is cleared before loading so the tree stays disabled until
				// cTree_ContentLoaded runs.
				_selTreeLoaded = false;
				NodeController.Clear();
				cTree.LoadContent(type, m);
			}
			
			bindOtherMeths();
			toggleUIEnabled(true);
		}

		/// <summary>
		/// Binds cbOtherMeths to every methodology except the one being edited, each wrapped in a
		/// MethodologyItem so the combo shows Name and uses ID as its value. It then selects the
		/// first entry and loads its tree.
		/// </summary>
		private void bindOtherMeths()
		{
			MethodologyCollection meths = MethodologyController.ListAll(true);

			int currIndex;
			// When the loop ends, currIndex is the position of the edited methodology, found by
			// ID.
			for(currIndex = 0; currIndex < meths.Count; currIndex++)
			{
				if (meths[currIndex].ID == _selMeth.ID)
				{
					break;
				}
			}
			meths.RemoveAt(currIndex);

			ArrayList items = new ArrayList(meths.Count);
            foreach (Methodology m in meths)
            {
                items.Add(new MethodologyItem(m));
            }


			this.cbOtherMeths.DataSource = items;
			this.cbOtherMeths.DisplayMember = "Name";
			this.cbOtherMeths.ValueMember = "ID";

			// Subscribed after DataSource is assigned, so the handler does not run while the list
			// is being bound.
			this.cbOtherMeths.SelectedValueChanged +=new EventHandler(cbOtherMeths_SelectedValueChanged);

            if (meths.Count > 0)
            {
                // Selects the first remaining methodology by its exact name. selectOtherMeth is
                // then called directly to record it and load its tree.
                this.cbOtherMeths.SelectedIndex = this.cbOtherMeths.FindStringExact(((MethodologyItem)items[0]).Name, -1);
                selectOtherMeth();
            }

		}

		/// <summary>
		/// Loads the right tree only when both a content type and a source methodology are chosen.
		/// The flag stays false until cTargetTree_ContentLoaded.
		/// </summary>
		private void loadOtherMethTree()
		{
			ContentType type = this.getOtherSelectedContentType();
			if (type != ContentType.NotSpecified)
			{
				if (_selOtherMeth != null)
				{
					_selOtherTreeLoaded = false;
					this.cTargetTree.LoadContent(type, _selOtherMeth, null, false, true, true);
				}
			}
		}

		/// <summary>
		/// Binds both type combos to the edition's content type names. Their handlers are attached
		/// after binding, and the current values are then recorded as the last-seen types.
		/// </summary>
		private void bindDocType()
		{
			ContentTypeDisplayName[] displayNames = DocumentBase.GetContentTypeDisplayNames(Config.Settings.ProductEdition);
            // A separate array is used for the second combo. Two combos sharing one DataSource
            // would share a currency manager, so a selection in one would move the other.
            ContentTypeDisplayName[] otherDisplayNames = DocumentBase.GetContentTypeDisplayNames(Config.Settings.ProductEdition);

			this.cbCurrentDocType.DataSource = displayNames;
			this.cbCurrentDocType.DisplayMember = "DisplayName";
			this.cbCurrentDocType.ValueMember = "DocType";
			this.cbCurrentDocType.SelectedIndexChanged +=new EventHandler(cbCurrentDocType_SelectedIndexChanged);

			this.cbOtherDocType.DataSource = otherDisplayNames;
			this.cbOtherDocType.DisplayMember = "DisplayName";
			this.cbOtherDocType.ValueMember = "DocType";
			this.cbOtherDocType.SelectedIndexChanged +=new EventHandler(cbOtherDocType_SelectedIndexChanged);

			// Binding selected the first types before the handlers were subscribed.
			_selDocType = getSelectedContentType();
			_selOtherDocType = getOtherSelectedContentType();
		}

		private void loadSelTree()
		{
			// Without a methodology there is nothing to load, so the flag keeps its value.
			if (_selMeth != null)
			{
				_selTreeLoaded = false;
				cTree.LoadContent(this.getSelectedContentType(), _selMeth);
			}
		}

		private ContentType getSelectedContentType()
		{
			// The type test covers a null SelectedValue and any value that is not a ContentType,
			// such as one read before binding. Both give NotSpecified.
			if (this.cbCurrentDocType.SelectedValue is ContentType)
			{
				return (ContentType)this.cbCurrentDocType.SelectedValue;
			}

			return ContentType.NotSpecified;
		}

		private ContentType getOtherSelectedContentType()
		{
			if (this.cbOtherDocType.SelectedValue is ContentType)
			{
				return (ContentType)(this.cbOtherDocType.SelectedValue);
			}

			return ContentType.NotSpecified;
		}
		
		private Methodology getSelectedOtherMeth()
		{
			// Reads the wrapped Methodology from the selected combo item, so a selected item must
			// exist when this is called.
			return ((MethodologyItem)(this.cbOtherMeths.SelectedItem)).Methodology;
		}
		#endregion

		#region Control Event Methods
		/// <summary>
		/// Creates the methodology from the trimmed name and description. If one is returned, the
		/// form switches into manage mode and its trees are loaded before listeners are notified.
		/// </summary>
		private void createMethodology()
		{
			toggleUIEnabled(false);

			string name = txtName.Text.Trim();
			string description = txtDescription.Text.Trim();

            _selMeth = MethodologyController.CreateMethodology(name, description);

			// The argument is whether the create returned a methodology, so a null result keeps
			// the form in create mode.
			toggleEditVisible(_selMeth != null);
			bindMeth(_selMeth);

			MethodologyChangedEventArgs changes = new MethodologyChangedEventArgs(_selMeth);
			OnMethodologyChanged(changes);

			toggleUIEnabled(true);
		}

		/// <summary>
		/// Opens the page editor. When a page is selected, the editor is built from that page with
		/// the flag true; otherwise it creates a top-level page of the current content type for
		/// this methodology. The tree is updated only if the dialog returns OK.
		/// </summary>
		private void newPage(DocumentBase selDoc)
		{
			EditPage pointActEdit = null;

			if (selDoc != null)
			{
				pointActEdit = new EditPage(selDoc, true);
			}
			else
			{
				// Add new page to this methodology.
				pointActEdit = new EditPage(_selMeth.ID, this.getSelectedContentType());
			}

			if (pointActEdit.ShowDialog(this) == DialogResult.OK)
			{
				// Append action to collection
				this.cTree.AddDocument(pointActEdit.EditedDocument);
				this.cTree.Focus();
			}
		}

		private void newChildPage()
		{
			newChildPage(_selMethDoc);
		}

		/// <summary>
		/// Opens the editor to add a child under parent and appends the result to the tree on OK. A
		/// null parent shows the no-selection alert instead.
		/// </summary>
		private void newChildPage(DocumentBase parent)
		{
			if (parent != null)
			{
				EditPage pointActEdit = new EditPage(parent, true, true);
				if (pointActEdit.ShowDialog(this) == DialogResult.OK)
				{
					// Append action to collection
					this.cTree.AddChildDocument(pointActEdit.EditedDocument);
				}
			}
			else
			{
				this.alertNoSel("New Child");
			}
		}

		private void editPage()
		{
			editPage(_selMethDoc);
		}

		/// <summary>
		/// Edits doc and, on OK, reloads its node in the tree. When the edited page belongs to the
		/// methodology being edited, that methodology is fetched again so _selMeth matches the
		/// stored state. Focus returns to Edit whether or not the edit was confirmed.
		/// </summary>
		private void editPage(DocumentBase doc)
		{
			if (doc != null)
			{
				EditPage pointActEdit = new EditPage(doc, false);
				DialogResult result = pointActEdit.ShowDialog(this);
				if (result == DialogResult.OK)
				{
					// We need to reload the content and select the element again.
					this.cTree.ReloadDocument(pointActEdit.EditedDocument);

					// The refetch is skipped for pages whose MethodologyID belongs to another
					// methodology.
					if (_selMeth.ID == pointActEdit.EditedDocument.MethodologyID)
					{
						_selMeth = MethodologyController.GetMethodology(_selMeth.ID, true);
					}
				}
				this.btnEdit.Focus();
			}
			else
			{
				this.alertNoSel("Edit");
			}
		}//end-editPage()

		/// <summary>
		/// The tree receives focus first so the in-place rename editor opens with keyboard focus.
		/// </summary>
		private void renamePage()
		{
            this.cTree.Focus();
            this.cTree.BeginRename();
		}

		private void deletePage()
		{
			deletePage(_selMethDoc);
		}

		/// <summary>
		/// Deletes doc after confirmation. A page with no incoming links gets a DeleteWarning; a
		/// linked page gets a LinksWarning that lists the linking pages. Whichever dialog is used,
		/// its subpage choice is saved as the new Config default.
		/// </summary>
		private void deletePage(DocumentBase doc)
		{
			if ( doc != null )
			{
                // Fetches a current copy of the page by ID and source database before checking
                // children and links.
                doc = DocumentController.GetDocument(doc.ID, doc.IsFromUserDB);
				this.toggleUIEnabled(false);
				string msg = string.Format("Are you sure you want to delete \"{0}\" from {1}?", doc.Name, txtName.Text.Trim(), Environment.NewLine);
				string linkMsg = string.Empty;

				bool hasChildren = doc.HasChildren();
				if (hasChildren)
				{
					// For a page with children, the message omits the methodology name.
					msg = string.Format("Are you sure you want to delete \"{0}\"?", doc.Name);
				}

				bool deleteChildren = false;

				// Whether children count toward the link check follows the stored default, not the
				// choice made in the dialog that comes later.
				bool linked = DocumentLinkController.IsLinkedTo(doc, Config.Settings.DeleteChildPagesByDefault);
				bool deleteConfirmed = false;

                if (!linked)
				{
					msg += string.Format("{0}{0}This operation cannot be undone.", Environment.NewLine);
					
					DeleteWarning warning = new DeleteWarning(msg);
					warning.DeleteChildPages = Config.Settings.DeleteChildPagesByDefault;
					warning.ShowDeleteChildPages = hasChildren;

					// The default and the children choice are updated only when the user confirms;
					// cancelling leaves them as they were.
					if (warning.ShowDialog() == DialogResult.OK)
					{
						Config.Settings.DeleteChildPagesByDefault = warning.DeleteChildPages;
						deleteChildren = warning.DeleteChildPages;
						deleteConfirmed = true;
					}
				}
				else
				{
					linkMsg += string.Format("Links to this page and its children (if you choose to delete sub pages) will also become broken. Pages containing links are listed here.");
					linkMsg += string.Format("{0}This operation cannot be undone.", Environment.NewLine);

				}

				if (linked)
				{
					LinksWarning warning = new LinksWarning(msg, linkMsg, doc, DocumentLinkController.ListLinkedToDocumentLinks(doc, Config.Settings.DeleteChildPagesByDefault));
					warning.ShowSubPagesCheckbox = hasChildren;
					warning.ProcessSubPages = Config.Settings.DeleteChildPagesByDefault;
					// Unlike the plain warning, this path saves the subpage choice to Config even
					// when the dialog is cancelled.
					deleteConfirmed = (warning.ShowDialog(this) == DialogResult.OK);
					deleteChildren = warning.ProcessSubPages;

					Config.Settings.DeleteChildPagesByDefault = warning.ProcessSubPages;
				}

				if (deleteConfirmed)
				{
					// The progress bar is shown and reset here; the controller's Progress events
					// move it during the delete through DocumentController_PageProcessed.
					this.Cursor = Cursors.WaitCursor;
					progBar.Visible = true;
					lblProg.Visible = true;
					progBar.Value = 0;
                    
					DocumentController.DeleteDocument(doc, deleteChildren);
					this.cTree.RemoveDocument(doc, deleteChildren);
					// Recalculate size values for starting page index.  Do this by reloading the content.
					this.cTree.ReloadContent(null);
					
					progBar.Visible = false;
					lblProg.Visible = false;
					this.Cursor = Cursors.Default;
				}

				// An emptied tree clears the selection, so the page buttons disable when the UI is
				// re-enabled.
				if (!this.cTree.HasNodes)
				{
					_selMethDoc = null;
				}

				this.toggleUIEnabled(true);
				this.btnDelete.Focus();
			}
			else
			{
				this.alertNoSel("Delete");
			}
		}

		/// <summary>
		/// Moves a page from the other methodology into this one, either under newParent or at the
		/// top level of _selDocType. Both tree flags are cleared to lock the UI and restored at the
		/// end, whether or not the move went ahead.
		/// </summary>
		private void moveDocument(DocumentBase docMoving, DocumentBase newParent)
		{
			if (docMoving != null)
			{
				_selTreeLoaded = false;
				_selOtherTreeLoaded = false;
				this.toggleUIEnabled(false);
				
				bool hasLinks = false;
				bool confirmContinue = true;

				if (hasLinks)
				{
					string msg = "Are you sure you want to move this document to a different methodology? Doing so will break all links to and from this page and it cannot be undone. This page is linked to / links to the following pages:";
					LinksWarning warning = new LinksWarning(msg, string.Empty, docMoving, DocumentLinkController.ListLinkedToDocumentLinks(docMoving));
					confirmContinue = (warning.ShowDialog(this) == DialogResult.OK);
				}

				if (confirmContinue)
				{
					Document retDoc = null;
					if (newParent != null)
					{
						retDoc = DocumentController.MoveDocument(docMoving, newParent); 
					}
					else
					{
						retDoc = DocumentController.MoveDocument(docMoving, _selDocType, _selMeth.ID);
					}

					// A moved page with no children is added as one node; otherwise its whole
					// subtree is added.
					if (!retDoc.HasChildren())
					{
						cTree.AddChildDocument(retDoc);
					}
					else
					{
						cTree.AddChildDocuments(retDoc, true);
					}

					// The source node and its children leave the right tree, since the page no
					// longer belongs to that methodology.
					this.cTargetTree.RemoveDocument(docMoving, true);
				}

				_selTreeLoaded = true;
				_selOtherTreeLoaded = true;
				this.toggleUIEnabled(true);
				this.btnMove.Focus();
			}
			else
			{
				System.Windows.Forms.MessageBox.Show("Please choose a document before clicking 'Move'");
			}
		}

		/// <summary>
		/// Records the methodology now selected in cbOtherMeths and reloads the right tree with the
		/// form disabled. The final toggle still leaves the right tree disabled until its load
		/// event fires.
		/// </summary>
		private void selectOtherMeth()
		{
			toggleUIEnabled(false);
			_selOtherTreeLoaded = false;
			_selOtherMeth = getSelectedOtherMeth();
			loadOtherMethTree();
			toggleOtherMethButtons();
			toggleUIEnabled(true);
		}

		/// <summary>
		/// Copies source into this methodology, under target when a page is selected and otherwise
		/// at the top level of _selDocType in targetMethID. The Copy SubPages checkbox decides
		/// whether children are copied with it.
		/// </summary>
		private void copyDocument(DocumentBase source, DocumentBase target, int targetMethID)
		{
			if (source != null)
			{
				_selTreeLoaded = false;
				_selOtherTreeLoaded = false;
				this.toggleUIEnabled(false);

				Document retDoc = null;

				if (target != null)
				{
					retDoc = DocumentController.CopyDocument(source, target, this.chkCopyChildren.Checked, true);
				}
				else
				{
					retDoc = DocumentController.CopyDocument(source, targetMethID, _selDocType, this.chkCopyChildren.Checked, true);
				}

				// The subtree is added only when the copy has children and children were included;
				// otherwise a single node is added.
				if (retDoc.HasChildren() && this.chkCopyChildren.Checked)
				{
					cTree.AddChildDocuments(retDoc, true);
				}
				else
				{
					cTree.AddChildDocument(retDoc);
				}

                _selTreeLoaded = true;
                _selOtherTreeLoaded = true;
                this.toggleUIEnabled(true);
                this.btnCopy.Focus();
			}
			else
			{
				System.Windows.Forms.MessageBox.Show("Please choose a document before clicking 'Copy'");
			}
		}

		/// <summary>
		/// Copies a page within the left tree. Only the left flag is cleared because the right tree
		/// is untouched; toggleOtherMethButtons disables Copy and Move while the copy runs.
		/// </summary>
		private void copyDocumentInSelTree(DocumentBase source, DocumentBase target)
		{
			if (source != null)
			{
                _selTreeLoaded = false;
                this.toggleOtherMethButtons();

				Document retDoc = null;
                if (target != null)
				{
					retDoc = DocumentController.CopyDocument(source, target, this.chkCopyChildren.Checked, true);
				}
				else
				{
					retDoc = DocumentController.CopyDocument(source, _selMeth.ID, _selDocType, this.chkCopyChildren.Checked, true);
				}
				
				if (retDoc.HasChildren() && this.chkCopyChildren.Checked)
				{
					cTree.AddChildDocuments(retDoc, true);
				}
				else
				{
					cTree.AddChildDocument(retDoc);
				}

				_selTreeLoaded = true;
				this.toggleOtherMethButtons();
			}
		}

		/// <summary>
		/// Moves a page within the left tree, under target or to the top level. The flag is
		/// restored on every exit path, including the two early returns.
		/// </summary>
		private void moveDocumentInSelTree(DocumentBase source, DocumentBase target)
		{
			if (source != null)
			{
                _selTreeLoaded = false;
                this.toggleOtherMethButtons();

                Document retDoc = null;
				if (target != null)
				{
                    // Dropping a page onto one of its own descendants would make it its own
                    // ancestor, so the move is refused.
                    if (DocumentController.IsDescendent(target, source))
                    {
                        string msg = "A page cannot be moved below itself in the content tree.";
                        System.Windows.Forms.MessageBox.Show(this, msg, "Move Page", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        _selTreeLoaded = true;
                        this.toggleOtherMethButtons();
                        return;
                    }
                    // Dropping a page onto its current parent changes nothing, so it returns
                    // without calling the controller.
                    if (target.ID != source.ParentID)
                    {
                        retDoc = DocumentController.MoveDocument(source, target);
                    }
                    else
                    {
                        _selTreeLoaded = true;
                        toggleOtherMethButtons();
                        return;
                    }
				}
				else
				{
					retDoc = DocumentController.MoveDocument(source, _selDocType, _selMeth.ID);
				}

                // The old node and its children are removed before the moved page is added back at
                // its new place.
                this.cTree.RemoveDocument( source, true );

                if (retDoc.HasChildren() == false)
				{
					cTree.AddChildDocument(retDoc);
				}
				else
				{
					cTree.AddChildDocuments(retDoc, true);
				}

				_selTreeLoaded = true;
				this.toggleOtherMethButtons();
			}
		}

        /// <summary>
        /// op names the button. For example, "Edit" gives "Please select a page before clicking
        /// 'Edit'."
        /// </summary>
        private void alertNoSel(string op)
        {
            string msg = string.Format("Please select a page before clicking '{0}'.", op);
            System.Windows.Forms.MessageBox.Show(this, msg, "No Page Selected", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
		#endregion

		#region Tooltip text
		/// <summary>
		/// Assigns a tooltip to each input and button.
		/// </summary>
		private void setToolTips()
		{
			string text = string.Empty;

			text = string.Format("Enter a name for this methodology");
			this._toolTip.SetToolTip(txtName, text);

			text = string.Format("Enter a description for this methodology");
			this._toolTip.SetToolTip(txtDescription, text);

			text = string.Format("Create a methodology with the name and description entered above");
			this._toolTip.SetToolTip(btnCreate, text);

			text = string.Format("Close this form without creating a methodology");
			this._toolTip.SetToolTip(btnCancel, text);

			text = string.Format("Choose the content section to manage");
			this._toolTip.SetToolTip(this.cbCurrentDocType, text);

			text = string.Format("Choose a methodology from which to copy or move pages");
			this._toolTip.SetToolTip(this.cbOtherMeths, text);

			text = string.Format("Create a page in this methodology");
			this._toolTip.SetToolTip(this.btnNewPage, text);

			text = string.Format("Edit the selected page");
			this._toolTip.SetToolTip(this.btnEdit, text);

			text = string.Format("Rename the selected page");
			this._toolTip.SetToolTip(this.btnRename, text);

			text = string.Format("Permanently delete the selected page");
			this._toolTip.SetToolTip(this.btnDelete, text);

			text = string.Format("Move the selected page up");
			this._toolTip.SetToolTip(this.btnMoveUp, text);

			text = string.Format("Move the selected page down");
			this._toolTip.SetToolTip(this.btnMoveDown, text);

			text = string.Format("Move the selected page up a level in the content hierarchy");
			this._toolTip.SetToolTip(this.btnUpLevel, text);

			text = string.Format("Move the selected page down a level in the content hierarchy");
			this._toolTip.SetToolTip(this.btnDownLevel, text);

			text = string.Format("Copy the selected page from into the methodology");
			this._toolTip.SetToolTip(this.btnCopy, text);

			text = string.Format("Move the selected page into the methodology");
			this._toolTip.SetToolTip(this.btnMove, text);

			text = string.Format("Copy all sub-pages into the methodology");
			this._toolTip.SetToolTip(this.chkCopyChildren, text);

			text = string.Format("Close this form");
			this._toolTip.SetToolTip(this.btnSave, text);
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Unsubscribes from the static Progress event so the controller no longer holds this form
		/// and calls into its disposed controls. A new delegate removes the old one because
		/// delegates compare equal by target and method.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DocumentController.Progress -= new PageProcessedEventHandler(DocumentController_PageProcessed);
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container( );
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( MethManager ) );
            this.lblName = new System.Windows.Forms.Label( );
            this.btnCancel = new System.Windows.Forms.Button( );
            this.btnCreate = new System.Windows.Forms.Button( );
            this.txtDescription = new System.Windows.Forms.TextBox( );
            this.txtName = new System.Windows.Forms.TextBox( );
            this.lblDescription = new System.Windows.Forms.Label( );
            this.lblNewMeth = new System.Windows.Forms.Label( );
            this.pnlNewMeth = new System.Windows.Forms.Panel( );
            this.btnDownLevel = new System.Windows.Forms.Button( );
            this.btnUpLevel = new System.Windows.Forms.Button( );
            this.btnMoveDown = new System.Windows.Forms.Button( );
            this.btnMoveUp = new System.Windows.Forms.Button( );
            this.btnDelete = new System.Windows.Forms.Button( );
            this.btnRename = new System.Windows.Forms.Button( );
            this.btnNewPage = new System.Windows.Forms.Button( );
            this.btnEdit = new System.Windows.Forms.Button( );
            this.pnlSelMeth = new System.Windows.Forms.Panel( );
            this.cTree = new Ixbeto.DORVIZA.UI.ContentTree( );
            this.cbCurrentDocType = new System.Windows.Forms.ComboBox( );
            this.lblSelectDocType = new System.Windows.Forms.Label( );
            this.pnlFooterButtons = new System.Windows.Forms.Panel( );
            this.btnSave = new System.Windows.Forms.Button( );
            this.pnlOtherMeths = new System.Windows.Forms.Panel( );
            this.chkCopyChildren = new System.Windows.Forms.CheckBox( );
            this.cTargetTree = new Ixbeto.DORVIZA.UI.ContentTree( );
            this.cbOtherMeths = new System.Windows.Forms.ComboBox( );
            this.lblOtherMeths = new System.Windows.Forms.Label( );
            this.lblSelectDocType2 = new System.Windows.Forms.Label( );
            this.cbOtherDocType = new System.Windows.Forms.ComboBox( );
            this.btnCopy = new System.Windows.Forms.Button( );
            this.btnMove = new System.Windows.Forms.Button( );
            this.progBar = new System.Windows.Forms.ProgressBar( );
            this.lblProg = new System.Windows.Forms.Label( );
            this._toolTip = new System.Windows.Forms.ToolTip( this.components );
            this.errProvider = new System.Windows.Forms.ErrorProvider( );
            this.pnlNewMeth.SuspendLayout( );
            this.pnlSelMeth.SuspendLayout( );
            this.pnlFooterButtons.SuspendLayout( );
            this.pnlOtherMeths.SuspendLayout( );
            this.SuspendLayout( );
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point( 8, 36 );
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size( 216, 14 );
            this.lblName.TabIndex = 1;
            this.lblName.Text = "Name";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 241 ) ) ) ), ( (int)( ( (byte)( 241 ) ) ) ), ( (int)( ( (byte)( 236 ) ) ) ) );
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point( 8, 192 );
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "C&ancel";
            // 
            // btnCreate
            // 
            this.btnCreate.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 241 ) ) ) ), ( (int)( ( (byte)( 241 ) ) ) ), ( (int)( ( (byte)( 236 ) ) ) ) );
            this.btnCreate.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCreate.Location = new System.Drawing.Point( 88, 192 );
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.TabIndex = 6;
            this.btnCreate.Text = "&Create";
            this.btnCreate.Click += new System.EventHandler( this.btnCreate_Click );
            // 
            // txtDescription
            // 
            this.txtDescription.Location = new System.Drawing.Point( 8, 97 );
            this.txtDescription.MaxLength = 250;
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Size = new System.Drawing.Size( 225, 87 );
            this.txtDescription.TabIndex = 4;
            this.txtDescription.Text = "";
            this.txtDescription.TextChanged += new System.EventHandler( this.txtDescription_TextChanged );
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point( 8, 54 );
            this.txtName.MaxLength = 50;
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size( 225, 20 );
            this.txtName.TabIndex = 2;
            this.txtName.Text = "";
            this.txtName.Validating += new System.ComponentModel.CancelEventHandler( this.txtName_Validating );
            this.txtName.Validated += new System.EventHandler( this.txtName_Validated );
            this.txtName.TextChanged += new System.EventHandler( this.txtName_TextChanged );
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point( 8, 80 );
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size( 112, 14 );
            this.lblDescription.TabIndex = 3;
            this.lblDescription.Text = "Description";
            this.lblDescription.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblNewMeth
            // 
            this.lblNewMeth.Font = new System.Drawing.Font( "Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel );
            this.lblNewMeth.Location = new System.Drawing.Point( 8, 0 );
            this.lblNewMeth.Name = "lblNewMeth";
            this.lblNewMeth.Size = new System.Drawing.Size( 240, 31 );
            this.lblNewMeth.TabIndex = 0;
            this.lblNewMeth.Text = "Create New Methodology";
            this.lblNewMeth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlNewMeth
            // 
            this.pnlNewMeth.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.pnlNewMeth.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 216 ) ) ) ), ( (int)( ( (byte)( 212 ) ) ) ), ( (int)( ( (byte)( 191 ) ) ) ) );
            this.pnlNewMeth.Controls.Add( this.btnDownLevel );
            this.pnlNewMeth.Controls.Add( this.btnUpLevel );
            this.pnlNewMeth.Controls.Add( this.btnMoveDown );
            this.pnlNewMeth.Controls.Add( this.btnMoveUp );
            this.pnlNewMeth.Controls.Add( this.btnDelete );
            this.pnlNewMeth.Controls.Add( this.btnRename );
            this.pnlNewMeth.Controls.Add( this.btnNewPage );
            this.pnlNewMeth.Controls.Add( this.btnEdit );
            this.pnlNewMeth.Controls.Add( this.txtName );
            this.pnlNewMeth.Controls.Add( this.lblDescription );
            this.pnlNewMeth.Controls.Add( this.lblName );
            this.pnlNewMeth.Controls.Add( this.btnCancel );
            this.pnlNewMeth.Controls.Add( this.btnCreate );
            this.pnlNewMeth.Controls.Add( this.txtDescription );
            this.pnlNewMeth.Controls.Add( this.lblNewMeth );
            this.pnlNewMeth.Location = new System.Drawing.Point( 7, 5 );
            this.pnlNewMeth.Name = "pnlNewMeth";
            this.pnlNewMeth.Size = new System.Drawing.Size( 250, 490 );
            this.pnlNewMeth.TabIndex = 0;
            // 
            // btnDownLevel
            // 
            this.btnDownLevel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.btnDownLevel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDownLevel.Location = new System.Drawing.Point( 160, 424 );
            this.btnDownLevel.Name = "btnDownLevel";
            this.btnDownLevel.Size = new System.Drawing.Size( 88, 23 );
            this.btnDownLevel.TabIndex = 14;
            this.btnDownLevel.Text = "Down &Level";
            this.btnDownLevel.Click += new System.EventHandler( this.btnDownLevel_Click );
            // 
            // btnUpLevel
            // 
            this.btnUpLevel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.btnUpLevel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnUpLevel.Location = new System.Drawing.Point( 160, 400 );
            this.btnUpLevel.Name = "btnUpLevel";
            this.btnUpLevel.Size = new System.Drawing.Size( 88, 23 );
            this.btnUpLevel.TabIndex = 13;
            this.btnUpLevel.Text = "Up Le&vel";
            this.btnUpLevel.Click += new System.EventHandler( this.btnUpLevel_Click );
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.btnMoveDown.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnMoveDown.Location = new System.Drawing.Point( 160, 376 );
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Size = new System.Drawing.Size( 88, 22 );
            this.btnMoveDown.TabIndex = 12;
            this.btnMoveDown.Text = "Move &Down";
            this.btnMoveDown.Click += new System.EventHandler( this.btnMoveDown_Click );
            // 
            // btnMoveUp
            // 
            this.btnMoveUp.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.btnMoveUp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnMoveUp.Location = new System.Drawing.Point( 160, 352 );
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Size = new System.Drawing.Size( 88, 22 );
            this.btnMoveUp.TabIndex = 11;
            this.btnMoveUp.Text = "Move &Up";
            this.btnMoveUp.Click += new System.EventHandler( this.btnMoveUp_Click );
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDelete.Location = new System.Drawing.Point( 160, 328 );
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size( 88, 22 );
            this.btnDelete.TabIndex = 10;
            this.btnDelete.Text = "De&lete Page";
            this.btnDelete.Click += new System.EventHandler( this.btnDelete_Click );
            // 
            // btnRename
            // 
            this.btnRename.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.btnRename.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnRename.Location = new System.Drawing.Point( 160, 304 );
            this.btnRename.Name = "btnRename";
            this.btnRename.Size = new System.Drawing.Size( 88, 22 );
            this.btnRename.TabIndex = 9;
            this.btnRename.Text = "&Rename Page";
            this.btnRename.Click += new System.EventHandler( this.btnRename_Click );
            // 
            // btnNewPage
            // 
            this.btnNewPage.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.btnNewPage.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnNewPage.Location = new System.Drawing.Point( 160, 256 );
            this.btnNewPage.Name = "btnNewPage";
            this.btnNewPage.Size = new System.Drawing.Size( 88, 22 );
            this.btnNewPage.TabIndex = 8;
            this.btnNewPage.Text = "Crea&te Page";
            this.btnNewPage.Click += new System.EventHandler( this.btnNewPage_Click );
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.btnEdit.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnEdit.Location = new System.Drawing.Point( 160, 280 );
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size( 88, 22 );
            this.btnEdit.TabIndex = 7;
            this.btnEdit.Text = "&Edit Page";
            this.btnEdit.Click += new System.EventHandler( this.btnEdit_Click );
            // 
            // pnlSelMeth
            // 
            this.pnlSelMeth.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.pnlSelMeth.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 216 ) ) ) ), ( (int)( ( (byte)( 212 ) ) ) ), ( (int)( ( (byte)( 191 ) ) ) ) );
            this.pnlSelMeth.Controls.Add( this.cTree );
            this.pnlSelMeth.Controls.Add( this.cbCurrentDocType );
            this.pnlSelMeth.Controls.Add( this.lblSelectDocType );
            this.pnlSelMeth.Location = new System.Drawing.Point( 252, 5 );
            this.pnlSelMeth.Name = "pnlSelMeth";
            this.pnlSelMeth.Size = new System.Drawing.Size( 225, 490 );
            this.pnlSelMeth.TabIndex = 10;
            // 
            // cTree
            // 
            this.cTree.AllowDragDrop = true;
            this.cTree.AllowDrop = true;
            this.cTree.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.cTree.BackColor = System.Drawing.Color.White;
            this.cTree.HideSelection = false;
            this.cTree.Location = new System.Drawing.Point( 8, 82 );
            this.cTree.ManageMode = true;
            this.cTree.Name = "cTree";
            this.cTree.PagesEditable = true;
            this.cTree.Size = new System.Drawing.Size( 208, 367 );
            this.cTree.TabIndex = 2;
            this.cTree.ContentMove += new Ixbeto.DORVIZA.ContentMoveEventHandler( this.cTree_ContentMove );
            this.cTree.ContentAdd += new Ixbeto.DORVIZA.ContentMoveEventHandler( this.cTree_ContentAdd );
            this.cTree.ContentSelected += new Ixbeto.DORVIZA.ContentSelectedEventHandler( this.cTree_ContentSelected );
            this.cTree.AddChildPage += new Ixbeto.DORVIZA.ContentSelectedEventHandler( this.cTree_AddChildPage );
            this.cTree.ContentChanged += new System.EventHandler( this.cTree_ContentChanged );
            this.cTree.ContentLoaded += new System.EventHandler( this.cTree_ContentLoaded );
            this.cTree.AddPage += new Ixbeto.DORVIZA.ContentSelectedEventHandler( this.cTree_AddPage );
            this.cTree.EditPage += new Ixbeto.DORVIZA.ContentSelectedEventHandler( this.cTree_EditPage );
            this.cTree.DeletePage += new Ixbeto.DORVIZA.ContentSelectedEventHandler( this.cTree_DeletePage );
            // 
            // cbCurrentDocType
            // 
            this.cbCurrentDocType.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.cbCurrentDocType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCurrentDocType.Location = new System.Drawing.Point( 8, 54 );
            this.cbCurrentDocType.Name = "cbCurrentDocType";
            this.cbCurrentDocType.Size = new System.Drawing.Size( 208, 21 );
            this.cbCurrentDocType.TabIndex = 1;
            // 
            // lblSelectDocType
            // 
            this.lblSelectDocType.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.lblSelectDocType.Location = new System.Drawing.Point( 8, 36 );
            this.lblSelectDocType.Name = "lblSelectDocType";
            this.lblSelectDocType.Size = new System.Drawing.Size( 216, 14 );
            this.lblSelectDocType.TabIndex = 0;
            this.lblSelectDocType.Text = "Content Pages";
            this.lblSelectDocType.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // pnlFooterButtons
            // 
            this.pnlFooterButtons.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.pnlFooterButtons.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 198 ) ) ) ), ( (int)( ( (byte)( 194 ) ) ) ), ( (int)( ( (byte)( 173 ) ) ) ) );
            this.pnlFooterButtons.Controls.Add( this.btnSave );
            this.pnlFooterButtons.Location = new System.Drawing.Point( 7, 464 );
            this.pnlFooterButtons.Name = "pnlFooterButtons";
            this.pnlFooterButtons.Size = new System.Drawing.Size( 470, 31 );
            this.pnlFooterButtons.TabIndex = 21;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSave.Location = new System.Drawing.Point( 392, 4 );
            this.btnSave.Name = "btnSave";
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "&Done";
            this.btnSave.Click += new System.EventHandler( this.btnSave_Click );
            // 
            // pnlOtherMeths
            // 
            this.pnlOtherMeths.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.pnlOtherMeths.Controls.Add( this.chkCopyChildren );
            this.pnlOtherMeths.Controls.Add( this.cTargetTree );
            this.pnlOtherMeths.Controls.Add( this.cbOtherMeths );
            this.pnlOtherMeths.Controls.Add( this.lblOtherMeths );
            this.pnlOtherMeths.Controls.Add( this.lblSelectDocType2 );
            this.pnlOtherMeths.Controls.Add( this.cbOtherDocType );
            this.pnlOtherMeths.Location = new System.Drawing.Point( 568, 5 );
            this.pnlOtherMeths.Name = "pnlOtherMeths";
            this.pnlOtherMeths.Size = new System.Drawing.Size( 208, 490 );
            this.pnlOtherMeths.TabIndex = 22;
            // 
            // chkCopyChildren
            // 
            this.chkCopyChildren.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.chkCopyChildren.Checked = true;
            this.chkCopyChildren.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCopyChildren.Location = new System.Drawing.Point( 8, 440 );
            this.chkCopyChildren.Name = "chkCopyChildren";
            this.chkCopyChildren.Size = new System.Drawing.Size( 112, 24 );
            this.chkCopyChildren.TabIndex = 3;
            this.chkCopyChildren.Text = "Copy SubPages";
            // 
            // cTargetTree
            // 
            this.cTargetTree.AllowDragDrop = false;
            this.cTargetTree.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.cTargetTree.BackColor = System.Drawing.Color.White;
            this.cTargetTree.HideSelection = true;
            this.cTargetTree.Location = new System.Drawing.Point( 0, 120 );
            this.cTargetTree.ManageMode = true;
            this.cTargetTree.Name = "cTargetTree";
            this.cTargetTree.PagesEditable = false;
            this.cTargetTree.Size = new System.Drawing.Size( 208, 320 );
            this.cTargetTree.TabIndex = 2;
            this.cTargetTree.ContentSelected += new Ixbeto.DORVIZA.ContentSelectedEventHandler( this.cTargetTree_ContentSelected );
            this.cTargetTree.ContentLoaded += new System.EventHandler( this.cTargetTree_ContentLoaded );
            // 
            // cbOtherMeths
            // 
            this.cbOtherMeths.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.cbOtherMeths.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOtherMeths.Location = new System.Drawing.Point( 0, 54 );
            this.cbOtherMeths.Name = "cbOtherMeths";
            this.cbOtherMeths.Size = new System.Drawing.Size( 208, 21 );
            this.cbOtherMeths.TabIndex = 1;
            // 
            // lblOtherMeths
            // 
            this.lblOtherMeths.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.lblOtherMeths.Font = new System.Drawing.Font( "Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ( (byte)( 0 ) ) );
            this.lblOtherMeths.Location = new System.Drawing.Point( 0, 36 );
            this.lblOtherMeths.Name = "lblOtherMeths";
            this.lblOtherMeths.Size = new System.Drawing.Size( 208, 14 );
            this.lblOtherMeths.TabIndex = 0;
            this.lblOtherMeths.Text = "Methodology to copy from:";
            this.lblOtherMeths.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblSelectDocType2
            // 
            this.lblSelectDocType2.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.lblSelectDocType2.Location = new System.Drawing.Point( 0, 80 );
            this.lblSelectDocType2.Name = "lblSelectDocType2";
            this.lblSelectDocType2.Size = new System.Drawing.Size( 216, 14 );
            this.lblSelectDocType2.TabIndex = 0;
            this.lblSelectDocType2.Text = "Pages to copy from:";
            this.lblSelectDocType2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // cbOtherDocType
            // 
            this.cbOtherDocType.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.cbOtherDocType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOtherDocType.Location = new System.Drawing.Point( 0, 96 );
            this.cbOtherDocType.Name = "cbOtherDocType";
            this.cbOtherDocType.Size = new System.Drawing.Size( 208, 21 );
            this.cbOtherDocType.TabIndex = 1;
            // 
            // btnCopy
            // 
            this.btnCopy.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.btnCopy.BackColor = System.Drawing.Color.White;
            this.btnCopy.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCopy.Location = new System.Drawing.Point( 486, 264 );
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.TabIndex = 11;
            this.btnCopy.Text = "Co&py";
            this.btnCopy.Click += new System.EventHandler( this.btnCopy_Click );
            // 
            // btnMove
            // 
            this.btnMove.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.btnMove.BackColor = System.Drawing.Color.White;
            this.btnMove.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnMove.Location = new System.Drawing.Point( 486, 288 );
            this.btnMove.Name = "btnMove";
            this.btnMove.TabIndex = 12;
            this.btnMove.Text = "&Move";
            this.btnMove.Click += new System.EventHandler( this.btnMove_Click );
            // 
            // progBar
            // 
            this.progBar.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.progBar.Location = new System.Drawing.Point( 568, 472 );
            this.progBar.Name = "progBar";
            this.progBar.Size = new System.Drawing.Size( 208, 16 );
            this.progBar.TabIndex = 24;
            this.progBar.Visible = false;
            // 
            // lblProg
            // 
            this.lblProg.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblProg.Location = new System.Drawing.Point( 488, 472 );
            this.lblProg.Name = "lblProg";
            this.lblProg.Size = new System.Drawing.Size( 80, 16 );
            this.lblProg.TabIndex = 25;
            this.lblProg.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblProg.Visible = false;
            // 
            // errProvider
            // 
            this.errProvider.ContainerControl = this;
            // 
            // MethManager
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
            this.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 236 ) ) ) ), ( (int)( ( (byte)( 233 ) ) ) ), ( (int)( ( (byte)( 216 ) ) ) ) );
            this.ClientSize = new System.Drawing.Size( 792, 503 );
            this.Controls.Add( this.lblProg );
            this.Controls.Add( this.progBar );
            this.Controls.Add( this.btnCopy );
            this.Controls.Add( this.pnlOtherMeths );
            this.Controls.Add( this.pnlFooterButtons );
            this.Controls.Add( this.pnlNewMeth );
            this.Controls.Add( this.pnlSelMeth );
            this.Controls.Add( this.btnMove );
            this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
            this.MinimumSize = new System.Drawing.Size( 800, 472 );
            this.Name = "MethManager";
            this.ShowInTaskbar = false;
            this.Text = "Methodology Manager";
            this.Closing += new System.ComponentModel.CancelEventHandler( this.MethManager_Closing );
            this.Load += new System.EventHandler( this.MethManager_Load );
            this.pnlNewMeth.ResumeLayout( false );
            this.pnlSelMeth.ResumeLayout( false );
            this.pnlFooterButtons.ResumeLayout( false );
            this.pnlOtherMeths.ResumeLayout( false );
            this.ResumeLayout( false );
        }
		#endregion

		/// <summary>
		/// Rejects a blank trimmed name and any name already in use, then returns focus to the name
		/// box. buttonName only fills in the message.
		/// </summary>
		private bool saveValid(string buttonName)
		{
			string name = this.txtName.Text.Trim();

			if (name == string.Empty)
			{
				string msg = string.Format("Please enter a name for this methodology before clicking '{0}'.", buttonName);
				System.Windows.Forms.MessageBox.Show(this, msg, "Name Required", MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.txtName.Focus();
				return false;
			}

			bool nameExists = false;
			if (_selMeth != null)
			{
				// The uniqueness check is skipped when only the letter case changes. For example,
				// renaming "Agile" to "AGILE" compares "agile" with "agile" and never calls
				// NameExists.
				if (name.ToLower() != _selMeth.Name.ToLower())
				{
					nameExists = MethodologyController.NameExists(name);
				}
			}
			else
			{
				nameExists = MethodologyController.NameExists(name);
			}

			if (nameExists)
			{
				string msg = "The chosen methodology name already exists - please choose a unique name for this methodology.";
				System.Windows.Forms.MessageBox.Show(this, msg, "Name Exists", MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.txtName.Focus();

				return false;
			}

			return true;
		}

		/// <summary>
		/// Disables the form before the tree regroups the page. It stays disabled until a tree
		/// event, such as ContentChanged or ContentSelected, enables it again.
		/// </summary>
		private void upLevel()
		{
			toggleUIEnabled(false);
			this.cTree.UpLevel();
		}

		private void downLevel()
		{
			toggleUIEnabled(false);
			this.cTree.DownLevel();
		}

		#region Event Handler Methods
		#region Create/Edit Methodology

		private void btnCreate_Click(object sender, System.EventArgs e)
		{
			if (saveValid("Create"))
			{
				createMethodology();
			}
		}

		/// <summary>
		/// Marks the left tree loaded and clears the selection if the tree came back empty, so no
		/// page button acts on a page that is gone.
		/// </summary>
		private void cTree_ContentLoaded(object sender, System.EventArgs e)
		{
			_selTreeLoaded = true;

			if (!cTree.HasNodes)
			{
				_selMethDoc = null;
			}

			toggleUIEnabled(true);
		}
		#endregion

		#region Manage Methodology
		private void btnNewPage_Click(object sender, System.EventArgs e)
		{
			newPage(_selMethDoc);
		}
		
		/// <summary>
		/// Every selection in the left tree re-evaluates all control states against the new page.
		/// </summary>
		private void cTree_ContentSelected(ContentSelectedEventArgs e)
		{
			_selMethDoc = e.Content;
			toggleUIEnabled(true);
		}

		/// <summary>
		/// Keeps the two type combos paired. Choosing Standards on the left forces Standards on the
		/// right, and leaving Standards while the right shows Standards sets the right to the new
		/// type.
		/// </summary>
		private void cbCurrentDocType_SelectedIndexChanged(object sender, EventArgs e)
		{
			ContentType docType = this.getSelectedContentType();

			if (docType != _selDocType)
			{
				if (docType == ContentType.Standards)
				{
					this.cbOtherDocType.SelectedValue = ContentType.Standards;
				}
				else if (_selOtherDocType == ContentType.Standards)
				{
					this.cbOtherDocType.SelectedValue = docType;
				}
				toggleUIEnabled(false);
				loadSelTree();
				toggleUIEnabled(true);
				// The recorded type is updated only after the reload, so the comparison above
				// always uses the type the tree last showed.
				_selDocType = docType;
			}

		}

		/// <summary>
		/// Whatever type is chosen on the right is mirrored onto the left combo, and that change in
		/// turn reloads the left tree through its own handler.
		/// </summary>
		private void cbOtherDocType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ContentType docType = this.getOtherSelectedContentType();

			if (docType != _selOtherDocType)
			{
				if (docType == ContentType.Standards)
				{
					this.cbCurrentDocType.SelectedValue = ContentType.Standards;
				}
				else
				{
					this.cbCurrentDocType.SelectedValue = docType;
				}
				toggleUIEnabled(false);
				this.loadOtherMethTree();
				toggleUIEnabled(true);
				_selOtherDocType = docType;
			}
		}

		#endregion

		#region Edit Methodology

		private void btnNewChild_Click(object sender, System.EventArgs e)
		{
			newChildPage();
		}

		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			editPage();
		}

		/// <summary>
		/// The page is fetched again after the move so that CanMoveUp and CanMoveDown reflect its
		/// new position.
		/// </summary>
		private void btnMoveUp_Click(object sender, System.EventArgs e)
		{
			_selTreeLoaded = false;
			this.btnMoveUp.Enabled = false;
			toggleUIEnabled(false);
			this.cTree.MoveUp();
			_selMethDoc = DocumentController.GetDocument(_selMethDoc.ID);
		}

		private void btnMoveDown_Click(object sender, System.EventArgs e)
		{
			_selTreeLoaded = false;
			toggleUIEnabled(false);
			this.cTree.MoveDown();
			_selMethDoc = DocumentController.GetDocument(_selMethDoc.ID);
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			this.deletePage();
		}
		#endregion

		#region Misc Controls

		/// <summary>
		/// Active only when a methodology exists. It validates the name, saves the trimmed fields
		/// and notifies listeners. It then sets DialogResult to OK, which stops Closing from
		/// prompting.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if (_selMeth != null)
			{
				if (saveValid("Done"))
				{
					_selMeth.Name = txtName.Text.Trim();
					_selMeth.Description = txtDescription.Text.Trim();

					MethodologyController.SaveMethodology(_selMeth);

					MethodologyChangedEventArgs changes = new MethodologyChangedEventArgs(_selMeth);
					OnMethodologyChanged(changes);
					this.DialogResult = DialogResult.OK;
					this.Close();
				}
			}
		}

		private void cbOtherMeths_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// SelectedValue is the methodology ID, because ValueMember is "ID". Choosing the entry
			// that is already loaded does nothing.
			int currSelIndex = (int)(this.cbOtherMeths.SelectedValue);
			if (currSelIndex != _selOtherMeth.ID)
			{
				this.selectOtherMeth();
			}
		}

		/// <summary>
		/// Copies the selected right-side page under the selected left page, or to the top level of
		/// this methodology when no left page is selected.
		/// </summary>
		private void btnCopy_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			copyDocument(_selOtherMethDoc, _selMethDoc, _selMeth.ID);
			this.Cursor = Cursors.Default;
		}

		private void cTargetTree_ContentSelected(ContentSelectedEventArgs e)
		{	
			this._selOtherMethDoc = e.Content;
			this.toggleOtherMethButtons();
		}

		/// <summary>
		/// The right tree's Copy and Move buttons, and the whole form, are re-evaluated once the
		/// right tree has loaded.
		/// </summary>
		private void cTargetTree_ContentLoaded(object sender, System.EventArgs e)
		{
			this._selOtherTreeLoaded = true;
			this.toggleOtherMethButtons();
			this.toggleUIEnabled(true);
		}

		private void btnMove_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			this.moveDocument(_selOtherMethDoc, _selMethDoc);
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Order matters here. bindDocType must run before bindMeth, because bindMeth reads the
		/// selected content type and loads no tree while it is NotSpecified.
		/// </summary>
		private void MethManager_Load(object sender, System.EventArgs e)
		{
			setToolTips();

			bindDocType();

			toggleEditVisible(_selMeth != null);
			bindMeth(_selMeth);

			if (_selMeth != null)
			{
				txtName.Focus();
			}

			this.btnCopy.Text = PAGE_COPY_BUTTON_LABEL;
			this.btnMove.Text = PAGE_MOVE_BUTTON_LABEL;
		}

		private void cTree_EditPage(ContentSelectedEventArgs e)
		{
			editPage(e.Content);
		}

		private void cTree_AddPage(ContentSelectedEventArgs e)
		{
			this.newPage(e.Content);
		}

		private void cTree_AddChildPage(ContentSelectedEventArgs e)
		{
			this.newChildPage(e.Content);
		}

		private void cTree_DeletePage(ContentSelectedEventArgs e)
		{
			this.deletePage(e.Content);
		}

		/// <summary>
		/// Raised when a page is dropped from the other tree onto this one; DoCopy picks copy or
		/// move. A page of a core methodology is copied, as the buttons allow.
		/// </summary>
		private void cTree_ContentAdd(object sender, Ixbeto.DORVIZA.ContentMoveEventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			cTree.Cursor = Cursors.WaitCursor;
			cTargetTree.Cursor = Cursors.WaitCursor;

			// Pages from a core methodology are always copied, so a drop cannot remove pages from
			// it.
			if (e.DoCopy || _selOtherMeth.IsCore)
			{
				this.copyDocument(e.SourceDoc, e.DestinationDoc, _selMeth.ID);
			}
			else
			{
				this.moveDocument(e.SourceDoc, e.DestinationDoc);
			}

			cTargetTree.Cursor = Cursors.Default;
			cTree.Cursor = Cursors.Default;
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Handles a drag within the left tree. DoCopy chooses between copying and moving, and the
		/// whole form is locked during the operation.
		/// </summary>
		private void cTree_ContentMove(object sender, ContentMoveEventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			cTree.Cursor = Cursors.WaitCursor;
			cTargetTree.Cursor = Cursors.WaitCursor;
			this.toggleUIEnabled(false);

			if (e.DoCopy)
			{
				this.copyDocumentInSelTree(e.SourceDoc, e.DestinationDoc);
			}
			else
			{
				this.moveDocumentInSelTree(e.SourceDoc, e.DestinationDoc);
			}

			this.toggleUIEnabled(true);
			cTargetTree.Cursor = Cursors.Default;
			cTree.Cursor = Cursors.Default;
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// After the tree changes its own content, listeners are notified and the tree is marked
		/// loaded again.
		/// </summary>
		private void cTree_ContentChanged(object sender, System.EventArgs e)
		{
			MethodologyChangedEventArgs changes = new MethodologyChangedEventArgs(_selMeth);
			OnMethodologyChanged(changes);
			this._selTreeLoaded = true;
			toggleUIEnabled(true);
		}

		private void btnCancelForm_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The heading mirrors the trimmed name as it is typed and shows "[No Name]" while the name
		/// is blank.
		/// </summary>
		private void txtName_TextChanged(object sender, EventArgs e)
		{
			if (this.txtName.Text.Trim() == string.Empty)
			{
				this.lblNewMeth.Text = "[No Name]";
			}
			else
			{
				this.lblNewMeth.Text = this.txtName.Text.Trim();
			}
		}

        private void btnRename_Click(object sender, EventArgs e)
        {
            this.renamePage();
        }

		/// <summary>
		/// Percent is a fraction scaled to the bar's default 0–100 range. For example, 0.42 becomes
		/// 42. DoEvents repaints the bar while the caller is still busy.
		/// </summary>
		private void DocumentController_PageProcessed(PageProcessedEventArgs e) 
		{
			progBar.Visible = true;
			lblProg.Visible = true;
			double perc = e.Percent * 100;
			progBar.Value = Convert.ToInt32(perc);
			lblProg.Text = e.Status;
			System.Windows.Forms.Application.DoEvents();
		}

		private void btnUpLevel_Click(object sender, System.EventArgs e)
		{
			// Pending messages are processed before the form is disabled and the page is
			// regrouped.
			System.Windows.Forms.Application.DoEvents();
			upLevel();
		}

		private void btnDownLevel_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Application.DoEvents();
			downLevel();
		}

		/// <summary>
		/// Rejects '[' or ']' and any configured invalid filename character. Setting Cancel keeps
		/// focus in the box, and the error icon remains until txtName_Validated clears it.
		/// </summary>
		private void txtName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int charIndex = this.txtName.Text.IndexOfAny(new char[] {'[', ']'});

            if ((txtName.Text.IndexOfAny(Config.Settings.InvalidFilenameCharacters)>-1) || charIndex>-1)
            {
                string invalidChars = "[]" + new string(Config.Settings.InvalidFilenameCharacters);
                this.errProvider.SetError(this.txtName, "Characters " + invalidChars + " are not allowed in the methodology name.");
                e.Cancel = true;
                this.txtName.SelectAll();
            }
		}

		private void txtName_Validated(object sender, System.EventArgs e)
		{
			this.errProvider.SetError(this.txtName, string.Empty);
		}

		private void txtDescription_TextChanged(object sender, EventArgs e)
		{
		
		}

		/// <summary>
		/// Asks for confirmation only when the untrimmed text differs from the bound values and
		/// DialogResult is Cancel, as the Cancel button sets it. Answering No cancels the close.
		/// </summary>
		private void MethManager_Closing(object sender, CancelEventArgs e)
		{
			bool changesMade = ((this.txtDescription.Text != this._initialDescription) || (this.txtName.Text != this._initialName));

			if (changesMade && this.DialogResult == DialogResult.Cancel)
			{
				string msg = string.Format("Are you sure you wish to close this form?{0}{0}Any changes you've made to the methodology name or description will be lost.", Environment.NewLine);
                DialogResult result = System.Windows.Forms.MessageBox.Show(this, msg, "Confirm Close", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (result == DialogResult.Yes)
				{
					e.Cancel = false;
				}
				else
				{
					e.Cancel = true;
				}
			}
		}
		#endregion
		#endregion
	}
}
