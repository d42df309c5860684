/*
 * Lists the methodologies returned by MethodologyController.ListAll(true) and lets the user
 * create, edit, duplicate or delete them. New and Edit open a MethManager dialog modally on the UI
 * thread. Duplicate and Delete start the controller call on a background thread through delegate
 * BeginInvoke, after disabling the controls and showing the progress bar. Their completion
 * callbacks marshal back through Invoke to rebind the list and restore the controls. Progress
 * arrives through the controller's ImportProgess event, which is subscribed on Load and removed on
 * Closed. _inProcess blocks closing while a background job runs, and UpdateRequired reports that
 * methodologies may have changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Remoting.Messaging;
using System.ComponentModel;
using System.Security.Principal;
using Ixbeto.DORVIZA.Config;

namespace Ixbeto.DORVIZA.UI
{
    public class MethChooser : Form
    {
        private System.Windows.Forms.Button btnNew;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnDuplicate;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnDone;
        /// <summary>
        /// Owns _toolTip, which is created with this container, so Dispose releases the tooltip
        /// together with it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar pbProg;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.ListBox lbMeths;
        private System.Windows.Forms.ToolTip _toolTip;

        /// <summary>
        /// m chooses the item selected after the first bind: it is matched by name, and a null m
        /// selects the first item if there is one.
        /// </summary>
        public MethChooser(Methodology m)
        {
            InitializeComponent();
            bindMethList(m);
        }

        /// <summary>
        /// Set when an edit dialog has closed, when a MethodologyChanged event arrives, or when a
        /// delete or duplicate is started. It is not cleared inside this form, so it can be true
        /// even if nothing was actually saved.
        /// </summary>
        public bool UpdateRequired
        {
            get { return _updateRequired; }
        }

        #region progress UI
        /// <summary>
        /// Flips the bar's visibility. The completion callbacks use this overload as a
        /// MethodInvoker and rely on the bar still being visible from removeMeth or duplicateMeth,
        /// so the flip hides it.
        /// </summary>
        private void toggleProgBar()
        {
            toggleProgBar(!pbProg.Visible);
        }

        private void toggleProgBar(bool state)
        {
            pbProg.Visible = state;
            lblStatus.Visible = state;
            // The value is reset to 0 on both show and hide, so each run starts from an empty bar.
            pbProg.Value = 0;
        }

        private void toggleUI()
        {
            // btnDone.Enabled stands for the state of all six controls, because they are always
            // switched together.
            toggleUI(!btnDone.Enabled);
        }

        /// <summary>
        /// This also enables Edit and Delete for core methodologies, so toggleForCore must run
        /// afterwards to apply the core rule again.
        /// </summary>
        private void toggleUI(bool state)
        {
            btnDone.Enabled = state;
            btnDuplicate.Enabled = state;
            btnEdit.Enabled = state;
            btnNew.Enabled = state;
            btnRemove.Enabled = state;
            lbMeths.Enabled = state;
        }
        #endregion

        /// <summary>
        /// Called from Load, after InitializeComponent has created _toolTip.
        /// </summary>
        private void setToolTips()
        {
            string s;
            s = string.Format("Create a new, empty methodology");
            _toolTip.SetToolTip(this.btnNew, s);

            s = string.Format("Edit the selected methodology");
            _toolTip.SetToolTip(this.btnEdit, s);

            s = string.Format("Duplicate the selected methodology");
            _toolTip.SetToolTip(this.btnDuplicate, s);

            s = string.Format("Permanently delete the selected methodology");
            _toolTip.SetToolTip(this.btnRemove, s);

            s = string.Format("Close this form");
            _toolTip.SetToolTip(this.btnDone, s);
        }

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MethChooser));
            this.btnNew = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnDuplicate = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnDone = new System.Windows.Forms.Button();
            this.lbMeths = new System.Windows.Forms.ListBox();
            this.pbProg = new System.Windows.Forms.ProgressBar();
            this.lblStatus = new System.Windows.Forms.Label();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // btnNew
            // 
            this.btnNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNew.BackColor = System.Drawing.Color.White;
            this.btnNew.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnNew.Location = new System.Drawing.Point(189, 14);
            this.btnNew.Name = "btnNew";
            this.btnNew.TabIndex = 0;
            this.btnNew.Text = "&New...";
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEdit.BackColor = System.Drawing.Color.White;
            this.btnEdit.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnEdit.Location = new System.Drawing.Point(189, 49);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.TabIndex = 0;
            this.btnEdit.Text = "&Edit...";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDuplicate
            // 
            this.btnDuplicate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDuplicate.BackColor = System.Drawing.Color.White;
            this.btnDuplicate.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDuplicate.Location = new System.Drawing.Point(189, 84);
            this.btnDuplicate.Name = "btnDuplicate";
            this.btnDuplicate.TabIndex = 0;
            this.btnDuplicate.Text = "&Duplicate";
            this.btnDuplicate.Click += new System.EventHandler(this.btnDuplicate_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemove.BackColor = System.Drawing.Color.White;
            this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnRemove.Location = new System.Drawing.Point(189, 119);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.TabIndex = 0;
            this.btnRemove.Text = "De&lete";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnDone
            // 
            this.btnDone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDone.BackColor = System.Drawing.Color.White;
            this.btnDone.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnDone.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDone.Location = new System.Drawing.Point(189, 200);
            this.btnDone.Name = "btnDone";
            this.btnDone.TabIndex = 0;
            this.btnDone.Text = "Done";
            this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
            // 
            // lbMeths
            // 
            this.lbMeths.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.lbMeths.Location = new System.Drawing.Point(14, 14);
            this.lbMeths.Name = "lbMeths";
            this.lbMeths.Size = new System.Drawing.Size(161, 147);
            this.lbMeths.TabIndex = 1;
            this.lbMeths.DoubleClick += new System.EventHandler(this.lbMeths_DoubleClick);
            this.lbMeths.SelectedValueChanged += new System.EventHandler(this.lbMeths_SelectedValueChanged);
            this.lbMeths.SelectedIndexChanged += new System.EventHandler(this.lbMeths_SelectedIndexChanged);
            // 
            // pbProg
            // 
            this.pbProg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.pbProg.Location = new System.Drawing.Point(14, 204);
            this.pbProg.Name = "pbProg";
            this.pbProg.Size = new System.Drawing.Size(168, 14);
            this.pbProg.TabIndex = 2;
            this.pbProg.Visible = false;
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStatus.Location = new System.Drawing.Point(14, 189);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(168, 14);
            this.lblStatus.TabIndex = 3;
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MethChooser
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(236)), ((System.Byte)(233)), ((System.Byte)(216)));
            this.ClientSize = new System.Drawing.Size(274, 230);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.pbProg);
            this.Controls.Add(this.lbMeths);
            this.Controls.Add(this.btnNew);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnDuplicate);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnDone);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(282, 263);
            this.Name = "MethChooser";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Manage Methodologies";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MethChooser_Closing);
            this.Load += new System.EventHandler(this.MethChooser_Load);
            this.Closed += new System.EventHandler(this.MethChooser_Closed);
            this.ResumeLayout(false);
        }
        #endregion

        #region form events

        private void btnDone_Click(object sender, EventArgs e)
        {
            // Closing still runs first and cancels the close while a background job is running.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            editMethodology();
        }

        private void lbMeths_DoubleClick(object sender, EventArgs e)
        {
            editMethodology();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            Methodology m = this.getSelected();
            string warning = string.Empty;
            // With nothing selected there is nothing to remove.
            if (m == null)
                return;

            // Core methodologies cannot be deleted; this check refuses them even if the Delete
            // button happens to be enabled.
            if (m.IsCore)
            {
                warning = "This methodology is part of the core DORVIZA content and cannot be removed.";
                MessageBox.Show(this, warning, "Warning");
                return;
            }

            bool proceed = true;
            warning = string.Format("You are about to delete the selected methodology.{0}{0}This process can't be cancelled part way through and may take a few minutes.{0}{0}Are you sure you want to proceed?", Environment.NewLine);

            // Once the user has asked to skip the warning, proceed stays true and the delete
            // starts at once.
            if (!Settings.IgnoreDeleteMethodologyWarning)
            {
                OptionalWarning w = new OptionalWarning(warning);
                proceed = (w.ShowDialog(this) == DialogResult.OK);
                // The choice is stored whether the user confirmed or cancelled.
                Settings.IgnoreDeleteMethodologyWarning = w.IgnoreInFuture;
            }

            if (proceed)
            {
                removeMeth(m);
            }
        }

        /// <summary>
        /// Raised by the controller on the worker thread while a duplicate or delete runs, so it
        /// must marshal to the UI thread before touching controls.
        /// </summary>
        private void MethodologyController_ImportProgess(object sender, ImportProgressEventArgs e)
        {
            // The work runs on another thread: the controls are changed on their own.
            if (InvokeRequired)
            {
                // Invoke blocks the worker until the UI thread has applied this update.
                Invoke(new ImportProgressEventHandler(MethodologyController_ImportProgess), new object[] { sender, e });
                return;
            }
            lblStatus.Text = e.Status;
            // ProgressPercent is scaled as a fraction. For example, 0.423 becomes Ceiling(42.3) =
            // 43. The bar keeps its default 0–100 range.
            pbProg.Value = Convert.ToInt32(Math.Ceiling(e.ProgressPercent * 100));
        }

        private void btnDuplicate_Click(object sender, EventArgs e)
        {
            #region UI
            Methodology m = getSelected();
            // With nothing selected there is nothing to duplicate.
            if (m == null)
                return;

            bool proceed = true;
            // Same opt-out pattern as delete; IgnoreInFuture is saved even when the user cancels.
            if (!Settings.IgnoreDuplicateMethodologyWarning)
            {
                string warning = string.Format("You are about to create a complete duplicate of the selected methodology.{0}{0}Warning: This process can't be cancelled part way through and it may take a few minutes.{0}{0}Are you sure you want to proceed?", Environment.NewLine);
                OptionalWarning w = new OptionalWarning(warning);
                proceed = (w.ShowDialog(this) == DialogResult.OK);
                Settings.IgnoreDuplicateMethodologyWarning = w.IgnoreInFuture;
            }

            if (proceed)
            {
                duplicateMeth(m);
            }
            #endregion
        }

        private void MethChooser_Closing(object sender, CancelEventArgs e)
        {
            // Closing the form mid-job would leave the callbacks invoking a disposed form, so the
            // close is cancelled until _inProcess is cleared.
            if (_inProcess)
            {
                string msg = "Please wait for the methodology to finish duplicating or being deleted before closing this window.";
                MessageBox.Show(this, msg, "In Progress", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
        }

        private void lbMeths_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Also fires when bindMethList replaces the DataSource, so the core rule is applied again
        /// after every rebind.
        /// </summary>
        private void lbMeths_SelectedValueChanged(object sender, EventArgs e)
        {
            Methodology m = this.getSelected();
            toggleForCore(m);
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            // A null methodology makes editMethodology open MethManager for a new methodology.
            this.editMethodology(null);
        }

        /// <summary>
        /// Raised by MethManager while its modal dialog is open; the list is rebuilt and the
        /// changed methodology is selected by name.
        /// </summary>
        private void mm_MethodologyChanged(object sender, MethodologyChangedEventArgs args)
        {
            _updateRequired = true;
            bindMethList(args.Methodology);
        }
        #endregion

        #region processes

        private void bindMethList()
        {
            bindMethList(null);
        }

        /// <summary>
        /// An explicit delegate type is needed to pass the one-argument overload of bindMethList to
        /// Control.Invoke.
        /// </summary>
        private delegate void bindMethListDelegate(Methodology m);

        /// <summary>
        /// Rebuilds the list from the controller on every call. ValueMember "ID" is what
        /// SelectedValue returns, and removeMeth and duplicateMeth cast it to int.
        /// </summary>
        private void bindMethList(Methodology m)
        {
            MethodologyCollection mprs = MethodologyController.ListAll(true);

            ArrayList mprItems = new ArrayList(mprs.Count);
            foreach (Methodology mpr in mprs)
            {
                mprItems.Add(new MethodologyItem(mpr));
            }

            lbMeths.DataSource = mprItems;
            lbMeths.DisplayMember = "Name";
            lbMeths.ValueMember = "ID";

            if (m != null)
            {
                // FindStringExact returns -1 when no item has that name, which leaves nothing
                // selected.
                lbMeths.SelectedIndex = lbMeths.FindStringExact(m.Name);
            }
            else if (lbMeths.Items.Count > 0)
            {
                lbMeths.SelectedIndex = 0;
            }
        }

        private void toggleForCore()
        {
            toggleForCore(null);
        }

        /// <summary>
        /// Only Edit and Delete are switched; Duplicate stays enabled for core methodologies. With
        /// nothing selected, both buttons keep their previous state.
        /// </summary>
        private void toggleForCore(Methodology m)
        {
            if (m == null) m = this.getSelected();

            if (m != null)
            {
                btnRemove.Enabled = !m.IsCore;
                btnEdit.Enabled = !m.IsCore;
            }
        }

        private Methodology getSelected()
        {
            if (lbMeths.SelectedItem != null)
            {
                return ((MethodologyItem)lbMeths.SelectedItem).Methodology;
            }

            return null;
        }

        /// <summary>
        /// A core methodology is ignored silently, so Edit and double-click do nothing for it.
        /// </summary>
        private void editMethodology(Methodology m)
        {
            if (m == null || !m.IsCore)
            {
                // we are always creating a new MM or editing an existing one.
                // if we are doing the latter then we always need to do a full update
                MethManager mm = new MethManager(m);
                mm.MethodologyChanged += new MethodologyChangedEventHandler(mm_MethodologyChanged);
                mm.ShowDialog(this);
                // A form shown with ShowDialog is not disposed when it closes, so it is disposed
                // here.
                mm.Dispose();
                _updateRequired = true;
            }
        }

        private void editMethodology()
        {
            Methodology m = this.getSelected();
            editMethodology(m);
        }

        /// <summary>
        /// The controls stay disabled and the bar stays visible until afterDelete or afterFailure
        /// runs on the worker thread. m is used only by the caller's checks; the ID passed to the
        /// controller comes from lbMeths.SelectedValue.
        /// </summary>
        private void removeMeth(Methodology m)
        {
            toggleUI(false);
            toggleProgBar(true);
            _updateRequired = true;

            AsyncCallback callback = new AsyncCallback(afterDelete);
            ShowProgress.DeleteMethodologyAsyncDelegate asyncDelegate = new ShowProgress.DeleteMethodologyAsyncDelegate(MethodologyController.DeleteMethodology);

            // Set before BeginInvoke, so Closing is blocked from the moment the job can start.
            _inProcess = true;

            try
            {
                asyncDelegate.BeginInvoke((int)this.lbMeths.SelectedValue, true, callback, null);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Completion callback for duplicateMeth, running on a thread-pool thread. The delegate is
        /// recovered from AsyncResult, and EndInvoke rethrows any exception from CreateMethodology
        /// into the catch below.
        /// </summary>
        private void afterProcess(IAsyncResult ar)
        {
            try
            {
                AsyncResult result = (AsyncResult)ar;
                ShowProgress.CreateMethodologyDelegate del = (ShowProgress.CreateMethodologyDelegate)result.AsyncDelegate;
                Methodology m = (Methodology)del.EndInvoke(ar);

                bindMethListDelegate bindAfter = new bindMethListDelegate(bindMethList);
                // The new methodology is selected after the rebind.
                this.Invoke(bindAfter, m);

                // The order matters: toggleUI re-enables every control, then toggleProgBar hides
                // the bar, and toggleForCore must come last or the core rule would be overwritten.
                MethodInvoker updateAfter = new MethodInvoker(toggleUI);
                this.Invoke(updateAfter);

                MethodInvoker progAfter = new MethodInvoker(toggleProgBar);
                this.Invoke(progAfter);

                MethodInvoker coreAfter = new MethodInvoker(toggleForCore);
                this.Invoke(coreAfter);

                this._inProcess = false;

                // Runs on both the success and the failure path of a duplicate.
                MethodologyController.ResetDatasources();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                MethodologyController.ResetDatasources();
                afterFailure(ex);
            }
        }

        /// <summary>
        /// A failed duplicate or delete is shown, and the window is given back: its controls, and
        /// closing.
        /// </summary>
        private void afterFailure(Exception ex)
        {
            // Explicit states are used instead of flips, because the failure may have happened
            // before any of the toggles ran.
            this.Invoke(new MethodInvoker(delegate { toggleUI(true); toggleProgBar(false); toggleForCore(); Elrora.Licensing.UI.ErrorDisplay.ShowError(ex); }));
            this._inProcess = false;
        }

        /// <summary>
        /// Completion callback for removeMeth, following the same order as afterProcess.
        /// </summary>
        private void afterDelete(IAsyncResult ar)
        {
            try
            {
                AsyncResult result = (AsyncResult)ar;
                ShowProgress.DeleteMethodologyAsyncDelegate del = (ShowProgress.DeleteMethodologyAsyncDelegate)result.AsyncDelegate;
                del.EndInvoke(ar);

                bindMethListDelegate bindAfter = new bindMethListDelegate(bindMethList);
                // A null methodology selects the first remaining item, because the deleted one is
                // gone.
                this.Invoke(bindAfter, new object[] { null });

                MethodInvoker updateAfter = new MethodInvoker(toggleUI);
                this.Invoke(updateAfter);

                MethodInvoker progAfter = new MethodInvoker(toggleProgBar);
                this.Invoke(progAfter);

                MethodInvoker coreAfter = new MethodInvoker(toggleForCore);
                this.Invoke(coreAfter);

                this._inProcess = false;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                afterFailure(ex);
            }
        }

        /// <summary>
        /// Picks a free name of the form "&lt;name&gt; copy (n)" before starting CreateMethodology
        /// in the background.
        /// </summary>
        private void duplicateMeth(Methodology m)
        {
            toggleUI(false);
            toggleProgBar(true);

            MethodologyController.ResetProgress();

            string name = m.Name + " copy (1)";
            bool nameTooLong = false;

            // A name must stay under 49 characters. For example, a 38-character name plus " copy
            // (1)" (9 characters) gives 47 and is accepted; a 40-character name gives 49 and is
            // rejected.
            if (name.Length >= 49)
            {
                nameTooLong = true;
            }

            if (!nameTooLong)
            {
                // go through names until there isn't a conflict
                while (MethodologyController.NameExists(name))
                {
                    // LastIndexOf targets the appended suffix, so parentheses earlier in the
                    // original name are left alone.
                    int start = name.LastIndexOf("(");
                    int end = name.LastIndexOf(")");
                    // For example, "Plan copy (1)" already exists, so n = 1 and the name becomes
                    // "Plan copy (2)"; the loop repeats until NameExists is false.
                    int n = int.Parse(name.Substring(start + 1, end - start - 1));
                    name = name.Remove(start, (end - start) + 1);
                    name = name.Insert(start, string.Format("({0})", n + 1));

                    // A longer counter can push the name past the limit, for example going from
                    // (9) to (10).
                    if (name.Length >= 49)
                    {
                        nameTooLong = true;
                        break;
                    }
                }
            }

            if (nameTooLong)
            {
                string msg = "The methodology could not be duplicated because its new name would be too long.";
                MessageBox.Show(this, msg, "Duplicate Methodology", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                // _inProcess was never set on this path, so only the controls and the bar are
                // restored.
                toggleProgBar(false);
                toggleUI(true);

                return;
            }

            this._inProcess = true;
            _updateRequired = true;

            AsyncCallback callback = new AsyncCallback(afterProcess);
            ShowProgress.CreateMethodologyDelegate asyncDelegate = new ShowProgress.CreateMethodologyDelegate(MethodologyController.CreateMethodology);
            // The ID of the selected source methodology is passed along with the new name and its
            // description; afterProcess receives the created Methodology.
            asyncDelegate.BeginInvoke(name, m.Description, (int)this.lbMeths.SelectedValue, callback, null);
        }
        #endregion

        private void MethChooser_Load(object sender, EventArgs e)
        {
            setToolTips();
            // The handler is subscribed on the controller, which outlives this form, so it must be
            // removed on Closed.
            MethodologyController.ImportProgess += new ImportProgressEventHandler(MethodologyController_ImportProgess);
        }

        private void MethChooser_Closed(object sender, EventArgs e)
        {
            // A new delegate with the same target and method compares equal, so this removes the
            // handler added in Load.
            MethodologyController.ImportProgess -= new ImportProgressEventHandler(MethodologyController_ImportProgess);
        }

        private bool _updateRequired = false;
        /// <summary>
        /// True from the start of a duplicate or delete until its callback finishes; Closing reads
        /// it.
        /// </summary>
        private bool _inProcess = false;
    }
}
