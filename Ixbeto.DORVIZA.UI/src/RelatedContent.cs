/*
 * A user control that shows a titled, scrollable list of the documents related to one document,
 * each with the same icon, and passes selections and close clicks outward as its own events.
 * LoadDocuments and Clear rebuild the inner ListPanel while its layout is suspended. A selection
 * in that panel reaches ContentSelected through lpDocs_ContentSelected and OnContentSelected, and
 * a click on the close picture raises Close.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI
{
    /// <summary>
    /// Lists the documents related to a document.
    /// </summary>
    public class RelatedContent : System.Windows.Forms.UserControl
    {
        #region Controls
        private InfoContainer icRelDocs;
        private System.Windows.Forms.ImageList ilDocIcons;
        private GradientPanel pnlListHolder;
        private System.Windows.Forms.PictureBox picUnderShading;
        private ListPanel lpDocs;
        private System.Windows.Forms.PictureBox picClose;
		#endregion
		#region Private Fields
		private System.ComponentModel.IContainer components;
		private bool _isMaximised = true;
		
		#endregion
		#region Events
		public event ContentSelectedEventHandler ContentSelected;
		/// <summary>
		/// Raised by a click on picClose, with this control as sender and empty event args.
		/// </summary>
		public event EventHandler Close;
		public event EventHandler Minimise;
		public event EventHandler Maximise;

		#endregion
		#region Constructor
		public RelatedContent()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#endregion
		#region Clean Up
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components owns ilDocIcons, so disposing it releases the image list, and
			// base.Dispose disposes the child controls.
			if (disposing && this.components != null)
			{
				this.components.Dispose ();
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RelatedContent));
			this.ilDocIcons = new System.Windows.Forms.ImageList(this.components);
			this.icRelDocs = new InfoContainer();
			this.pnlListHolder = new GradientPanel();
			this.lpDocs = new Ixbeto.DORVIZA.UI.ListPanel();
			this.picUnderShading = new System.Windows.Forms.PictureBox();
			this.picClose = new System.Windows.Forms.PictureBox();
			this.pnlListHolder.SuspendLayout();
			this.SuspendLayout();
			// 
			// ilDocIcons
			// 
			this.ilDocIcons.ImageSize = new System.Drawing.Size(14, 18);
			this.ilDocIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilDocIcons.ImageStream")));
			this.ilDocIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// icRelDocs
			// 
			this.icRelDocs.Dock = System.Windows.Forms.DockStyle.Top;
			this.icRelDocs.Location = new System.Drawing.Point(0, 0);
			this.icRelDocs.Name = "icRelDocs";
			this.icRelDocs.Size = new System.Drawing.Size(150, 20);
			this.icRelDocs.TabIndex = 0;
			this.icRelDocs.TitleText = "Related Topics";
			// 
			// pnlListHolder
			// 
			this.pnlListHolder.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.pnlListHolder.AutoScroll = true;
			this.pnlListHolder.AutoScrollMargin = new System.Drawing.Size(0, 5);
			this.pnlListHolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlListHolder.ColorA = System.Drawing.Color.FromArgb(((System.Byte)(220)), ((System.Byte)(232)), ((System.Byte)(255)));
			this.pnlListHolder.ColorB = System.Drawing.Color.White;
			this.pnlListHolder.Controls.Add(this.lpDocs);
			this.pnlListHolder.Controls.Add(this.picUnderShading);
			this.pnlListHolder.GradientAngle = 90F;
			this.pnlListHolder.Location = new System.Drawing.Point(0, 20);
			this.pnlListHolder.Name = "pnlListHolder";
			this.pnlListHolder.Size = new System.Drawing.Size(150, 186);
			this.pnlListHolder.TabIndex = 1;
			// 
			// lpDocs
			// 
			this.lpDocs.BackColor = System.Drawing.Color.Transparent;
			this.lpDocs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.lpDocs.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(44)), ((System.Byte)(54)), ((System.Byte)(102)));
			this.lpDocs.Location = new System.Drawing.Point(12, 14);
			this.lpDocs.Name = "lpDocs";
			this.lpDocs.Size = new System.Drawing.Size(0, 10);
			this.lpDocs.TabIndex = 5;
			this.lpDocs.ContentSelected += new Ixbeto.DORVIZA.ContentSelectedEventHandler(this.lpDocs_ContentSelected);
			// 
			// picUnderShading
			// 
			this.picUnderShading.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picUnderShading.BackgroundImage")));
			this.picUnderShading.Dock = System.Windows.Forms.DockStyle.Top;
			this.picUnderShading.Location = new System.Drawing.Point(0, 0);
			this.picUnderShading.Name = "picUnderShading";
			this.picUnderShading.Size = new System.Drawing.Size(148, 3);
			this.picUnderShading.TabIndex = 4;
			this.picUnderShading.TabStop = false;
			// 
			// picClose
			// 
			this.picClose.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.picClose.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picClose.Image = ((System.Drawing.Image)(resources.GetObject("picClose.Image")));
			this.picClose.Location = new System.Drawing.Point(135, 5);
			this.picClose.Name = "picClose";
			this.picClose.Size = new System.Drawing.Size(14, 14);
			this.picClose.TabIndex = 2;
			this.picClose.TabStop = false;
			this.picClose.Click += new System.EventHandler(this.picClose_Click);
			// 
			// RelatedContent
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(237)), ((System.Byte)(242)), ((System.Byte)(255)));
			this.Controls.Add(this.picClose);
			this.Controls.Add(this.pnlListHolder);
			this.Controls.Add(this.icRelDocs);
			this.Name = "RelatedContent";
			this.Size = new System.Drawing.Size(150, 206);
			this.pnlListHolder.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Properties
		/// <summary>
		/// Read-only; reports _isMaximised, which starts true.
		/// </summary>
		public bool IsMaximised
		{
			get { return this._isMaximised; }
		}

		#endregion
		#region Events
		/// <summary>
		/// Passes the list's selection on unchanged through OnContentSelected.
		/// </summary>
		private void lpDocs_ContentSelected(ContentSelectedEventArgs e)
		{
			this.OnContentSelected (e);
		}
		/// <summary>
		/// Rebuilds the list from doc's related documents; doc must not be null, and a null or
		/// empty collection leaves the list empty.
		/// </summary>
		public void LoadDocuments (DocumentBase doc)
		{
			// doc is dereferenced here, so a null doc throws before the list is touched.
			DocumentBaseCollection related = doc.RelatedDocuments;
			// Holding layout until ResumeLayout(true) avoids a relayout for each added item.
			this.lpDocs.SuspendLayout ();
			// Clearing first makes each load replace the items rather than append, so loading the
			// same doc twice still shows one copy of each.
			this.lpDocs.Clear ();
			if (related != null)
			{
				ContentListItem cli;
				foreach (DocumentBase relatedDoc in related)
				{
					cli = new ContentListItem (relatedDoc);
					// All items share this control's single image list.
					cli.ImageList = this.ilDocIcons;
					// Index 0 of ilDocIcons is used for every item.
					cli.ImageIndex = 0;
					this.lpDocs.Items.Add (cli);
				}
			}
			this.lpDocs.ResumeLayout (true);
		}
		
		/// <summary>
		/// Empties the list with a single layout pass.
		/// </summary>
		public void Clear ()
		{
			this.lpDocs.SuspendLayout ();
			this.lpDocs.Clear ();
			this.lpDocs.ResumeLayout (true);

		}
		/// <summary>
		/// protected internal lets subclasses and code in the same assembly raise ContentSelected
		/// directly.
		/// </summary>
		protected internal void OnContentSelected (ContentSelectedEventArgs e)
		{
			// Checked for null because raising an event with no handlers throws.
			if (this.ContentSelected != null)
				this.ContentSelected (e);
		}
		private void picClose_Click(object sender, System.EventArgs e)
		{
			// With no subscriber, a click does nothing.
			if (this.Close != null)
				this.Close (this, System.EventArgs.Empty);
		}
		#endregion
	}
}
