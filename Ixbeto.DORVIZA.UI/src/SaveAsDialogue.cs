/*
 * Gathers where a page copy should go and how it is named. On Load, bindDocType fills the area
 * combo with display names for the product edition, with isTemplate passed along, and bindMeths
 * fills the methodology combo with MethodologyItem wrappers of the non-core methodologies. Each
 * combo's change handler keeps a cached field in step: _selOtherDocType, which DocumentType
 * returns, and _selOtherMeth, a fetched Methodology. MethodologyID, NewDocumentName and
 * CopyChildren instead read their controls at the moment they are called.
 */
using Qios.DevSuite.Components;
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixbeto.DORVIZA;
using Ixbeto.DORVIZA.Config;

namespace Ixbeto.DORVIZA.UI
{
    /// <summary>
    /// Collects the copy target: methodology, area, new name and whether to copy sub pages. Save
    /// closes the form with DialogResult.OK, and the caller then reads the public properties.
    /// </summary>
    public class SaveAsDialogue : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Panel pnlOtherMeths;
        private System.Windows.Forms.ComboBox cbOtherMeths;
        private System.Windows.Forms.Label lblOtherMeths;
        private System.Windows.Forms.ComboBox cbOtherDocType;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// Full record of the selected methodology, fetched on Load and again whenever the
        /// selection moves to another ID; MethodologyID reads the combo, not this field.
        /// </summary>
        private Methodology _selOtherMeth;
        /// <summary>
        /// Value that DocumentType returns. It stays Document until Load, when bindDocType resets
        /// it from isTemplate and then from the first listed area.
        /// </summary>
        private ContentType _selOtherDocType = ContentType.Document;
        private System.Windows.Forms.CheckBox chkCopyChildren;
        private System.Windows.Forms.Label lblSelectDocType;
        private System.Windows.Forms.Label labNewName;
        private System.Windows.Forms.TextBox txtNewName;
        private System.ComponentModel.Container components = null;

        public int MethodologyID
        {
            get
            {
                // Unboxes the "ID" member of the selected MethodologyItem, so an item must be
                // selected.
                return (int)cbOtherMeths.SelectedValue;
            }
        }

        /// <summary>
        /// After Load this follows the area combo; when the selection is not a ContentType, the
        /// handler stores -1 cast to ContentType, and that is returned here.
        /// </summary>
        public ContentType DocumentType
        {
            get
            {
                return _selOtherDocType;
            }
        }

        public string NewDocumentName
        {
            get
            {
                // Returned as typed, up to 250 characters, without trimming.
                return txtNewName.Text;
            }
        }

        /// <summary>
        /// Set once by the constructor; bindDocType passes it to the area lookup and uses it to
        /// pick the fallback area.
        /// </summary>
        private bool isTemplate = false;

        /// <summary>
        /// The box starts checked, so this is true unless the user clears it.
        /// </summary>
        public bool CopyChildren
        {
            get
            {
                return this.chkCopyChildren.Checked;
            }
        }

        /// <summary>
        /// docType only sets the template flag here. The combos are filled on Load, so the
        /// properties hold dialog values only after the form has been shown.
        /// </summary>
        public SaveAsDialogue( ContentType docType )
        {
            InitializeComponent();
            isTemplate = docType == ContentType.Template;
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Save and Cancel close the dialog through their DialogResult values and have no click
        /// handlers; the form's only wired event is Load. The copy-children box sits outside the
        /// panel, below the buttons.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SaveAsDialogue));
            this.pnlOtherMeths = new System.Windows.Forms.Panel();
            this.txtNewName = new System.Windows.Forms.TextBox();
            this.labNewName = new System.Windows.Forms.Label();
            this.cbOtherMeths = new System.Windows.Forms.ComboBox();
            this.lblOtherMeths = new System.Windows.Forms.Label();
            this.lblSelectDocType = new System.Windows.Forms.Label();
            this.cbOtherDocType = new System.Windows.Forms.ComboBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkCopyChildren = new System.Windows.Forms.CheckBox();
            this.pnlOtherMeths.SuspendLayout();
            this.SuspendLayout();
            //
            // pnlOtherMeths
            //
            this.pnlOtherMeths.Controls.Add(this.txtNewName);
            this.pnlOtherMeths.Controls.Add(this.labNewName);
            this.pnlOtherMeths.Controls.Add(this.cbOtherMeths);
            this.pnlOtherMeths.Controls.Add(this.lblOtherMeths);
            this.pnlOtherMeths.Controls.Add(this.lblSelectDocType);
            this.pnlOtherMeths.Controls.Add(this.cbOtherDocType);
            this.pnlOtherMeths.Location = new System.Drawing.Point(24, 16);
            this.pnlOtherMeths.Name = "pnlOtherMeths";
            this.pnlOtherMeths.Size = new System.Drawing.Size(208, 168);
            this.pnlOtherMeths.TabIndex = 23;
            //
            // txtNewName
            //
            this.txtNewName.Location = new System.Drawing.Point(0, 136);
            this.txtNewName.MaxLength = 250;
            this.txtNewName.Name = "txtNewName";
            this.txtNewName.Size = new System.Drawing.Size(208, 20);
            this.txtNewName.TabIndex = 3;
            this.txtNewName.Text = "";
            //
            // labNewName
            //
            this.labNewName.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labNewName.Location = new System.Drawing.Point(0, 112);
            this.labNewName.Name = "labNewName";
            this.labNewName.Size = new System.Drawing.Size(216, 14);
            this.labNewName.TabIndex = 2;
            this.labNewName.Text = "New name:";
            this.labNewName.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            //
            // cbOtherMeths
            //
            this.cbOtherMeths.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cbOtherMeths.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOtherMeths.Location = new System.Drawing.Point(0, 24);
            this.cbOtherMeths.Name = "cbOtherMeths";
            this.cbOtherMeths.Size = new System.Drawing.Size(208, 21);
            this.cbOtherMeths.TabIndex = 1;
            //
            // lblOtherMeths
            //
            this.lblOtherMeths.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblOtherMeths.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lblOtherMeths.Location = new System.Drawing.Point(0, 0);
            this.lblOtherMeths.Name = "lblOtherMeths";
            this.lblOtherMeths.Size = new System.Drawing.Size(208, 14);
            this.lblOtherMeths.TabIndex = 0;
            this.lblOtherMeths.Text = "Methodology to copy to:";
            this.lblOtherMeths.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            //
            // lblSelectDocType
            //
            this.lblSelectDocType.Location = new System.Drawing.Point(0, 56);
            this.lblSelectDocType.Name = "lblSelectDocType";
            this.lblSelectDocType.Size = new System.Drawing.Size(216, 14);
            this.lblSelectDocType.TabIndex = 0;
            this.lblSelectDocType.Text = "Area to copy to:";
            this.lblSelectDocType.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            //
            // cbOtherDocType
            //
            this.cbOtherDocType.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cbOtherDocType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOtherDocType.Location = new System.Drawing.Point(0, 80);
            this.cbOtherDocType.Name = "cbOtherDocType";
            this.cbOtherDocType.Size = new System.Drawing.Size(208, 21);
            this.cbOtherDocType.TabIndex = 1;
            //
            // btnSave
            //
            this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSave.Location = new System.Drawing.Point(144, 200);
            this.btnSave.Name = "btnSave";
            this.btnSave.TabIndex = 24;
            this.btnSave.Text = "&Save";
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(48, 200);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 25;
            this.btnCancel.Text = "&Cancel";
            //
            // chkCopyChildren
            //
            this.chkCopyChildren.Checked = true;
            this.chkCopyChildren.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCopyChildren.Location = new System.Drawing.Point(8, 240);
            this.chkCopyChildren.Name = "chkCopyChildren";
            this.chkCopyChildren.Size = new System.Drawing.Size(112, 24);
            this.chkCopyChildren.TabIndex = 26;
            this.chkCopyChildren.Text = "Copy Sub Pages";
            //
            // SaveAsDialogue
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(254, 276);
            this.Controls.Add(this.chkCopyChildren);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.pnlOtherMeths);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveAsDialogue";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Save As";
            this.Load += new System.EventHandler(this.SaveAsDialogue_Load);
            this.pnlOtherMeths.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void bindMeths()
        {
            MethodologyCollection methList = MethodologyController.ListNoneCoreMethodologies(true);
            System.Collections.ArrayList list = new System.Collections.ArrayList(methList.Count);
            foreach (Methodology m in methList)
            {
                list.Add(new MethodologyItem(m));
            }
            // Binding a non-empty list selects its first item, so SelectedValue below is that
            // item's ID; for items with IDs 7 and 9 it is 7.
            this.cbOtherMeths.DataSource = list;
            this.cbOtherMeths.DisplayMember = "Name";
            this.cbOtherMeths.ValueMember = "ID";
            // Attached after the data source and members are set, so binding does not call the
            // handler.
            this.cbOtherMeths.SelectedValueChanged += new EventHandler(cbOtherMeths_SelectedValueChanged);
            if (methList.Count > 0)
            {
                // The handler dereferences _selOtherMeth, so this must be set before the
                // SelectedIndex change below can fire it.
                this._selOtherMeth = MethodologyController.GetMethodology((int)this.cbOtherMeths.SelectedValue, true);
                this.cbOtherMeths.SelectedIndex = this.cbOtherMeths.FindStringExact(((MethodologyItem)list[0]).Name);
            }
            // Without a methodology of the user's own there is nowhere to save a copy.
            this.btnSave.Enabled = methList.Count > 0;
        }

        private void cbOtherMeths_SelectedValueChanged(object sender, EventArgs e)
        {
            int newVal = (int)this.cbOtherMeths.SelectedValue;
            // Fetches only when the ID differs, so reselecting the same methodology costs nothing.
            if (newVal != this._selOtherMeth.ID) this._selOtherMeth = MethodologyController.GetMethodology(newVal, true);
        }

        private void bindDocType()
        {
            // The product edition and isTemplate together decide which areas are offered.
            ContentTypeDisplayName[] conTypes = DocumentBase.GetContentTypeDisplayNamesByType(Ixbeto.DORVIZA.Config.Settings.ProductEdition, isTemplate);

            // This default stands when no area is listed; else the area shown first is taken.
            if (isTemplate)
                _selOtherDocType = ContentType.Template;
            else
                _selOtherDocType = ContentType.Document;

            this.cbOtherDocType.DataSource = conTypes;
            this.cbOtherDocType.DisplayMember = "DisplayName";
            this.cbOtherDocType.ValueMember = "DocType";
            // Binding selected the array's first element, whose DocType replaces the fallback; an
            // empty array leaves SelectedValue null, so the is test keeps the fallback.
            if (this.cbOtherDocType.SelectedValue is ContentType)
                _selOtherDocType = (ContentType)this.cbOtherDocType.SelectedValue;
            // Attached after the initial read, so binding changes made during Load cannot
            // overwrite the value just taken.
            this.cbOtherDocType.SelectedIndexChanged += new EventHandler(cbOtherDocType_SelectedIndexChanged);
        }

        private void cbOtherDocType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A value of -1 from the helper is stored too, so DocumentType can return it.
            ContentType newVal = getOtherSelectedContentType();
            if (newVal != _selOtherDocType) this._selOtherDocType = newVal;
        }

        private ContentType getOtherSelectedContentType()
        {
            if (this.cbOtherDocType.SelectedValue is ContentType)
            {
                return (ContentType)this.cbOtherDocType.SelectedValue;
            }
            // Returned when the selected value is not a ContentType, for example when nothing is
            // selected.
            return ((ContentType)(-1));
        }

        private void SaveAsDialogue_Load(object sender, EventArgs e)
        {
            // The two bindings touch separate controls and fields; only bindMeths changes the Save
            // button.
            bindDocType();
            bindMeths();
        }
    }
}
