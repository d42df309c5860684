/*
 * A user control that lists the documents related to a given document inside a stack of nested,
 * padded, coloured panels that form a bordered frame. LoadDocuments refills the list from
 * doc.RelatedDocuments, and Clear empties it. Both wrap their changes in a single suspended layout
 * pass. A selection in the inner list is forwarded through lpDocs_ContentSelected and
 * OnContentSelected as this control's ContentSelected event. Clicking the close image only raises
 * Close, so any hiding is left to the subscribers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI
{
	public class RelatedContentEmbossedPanel : System.Windows.Forms.UserControl
	{
		#region Controls
		/// <summary>
		/// Each panel sits inside the previous one, and its padding lets a one-pixel edge of the
		/// outer panel show through as a border line.
		/// </summary>
		private System.Windows.Forms.Panel panel0LightBlue;
		private System.Windows.Forms.Panel panel1DarkBlue;
		private System.Windows.Forms.Panel panel2LightBlue;
		private System.Windows.Forms.Panel panel3White;
		private System.Windows.Forms.Panel panel4Grey;
		private GradientPanel pnlTextHolder;
		private System.Windows.Forms.PictureBox picUnderShading;
		private ListPanel lpDocs;
		private System.Windows.Forms.ImageList ilDocIcons;
		private System.Windows.Forms.PictureBox picClose;
		private InfoContainer infoContainer1;
		#endregion
		#region Private Fields
		private System.ComponentModel.IContainer components;
		#endregion
		#region Events
		public event ContentSelectedEventHandler ContentSelected;
		/// <summary>
		/// Close carries EventArgs.Empty and no other state.
		/// </summary>
		public event EventHandler Close;

		#endregion

		#region Constructor
		public RelatedContentEmbossedPanel()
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
			if (disposing && components != null)
			{
				components.Dispose();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RelatedContentEmbossedPanel));
			this.pnlTextHolder = new Ixbeto.DORVIZA.UI.GradientPanel();
			this.picUnderShading = new System.Windows.Forms.PictureBox();
			this.lpDocs = new Ixbeto.DORVIZA.UI.ListPanel();
			this.panel0LightBlue = new System.Windows.Forms.Panel();
			this.infoContainer1 = new Ixbeto.DORVIZA.UI.InfoContainer();
			this.panel1DarkBlue = new System.Windows.Forms.Panel();
			this.panel2LightBlue = new System.Windows.Forms.Panel();
			this.panel3White = new System.Windows.Forms.Panel();
			this.panel4Grey = new System.Windows.Forms.Panel();
			this.ilDocIcons = new System.Windows.Forms.ImageList(this.components);
			this.picClose = new System.Windows.Forms.PictureBox();
			this.pnlTextHolder.SuspendLayout();
			this.panel0LightBlue.SuspendLayout();
			this.panel1DarkBlue.SuspendLayout();
			this.panel2LightBlue.SuspendLayout();
			this.panel3White.SuspendLayout();
			this.panel4Grey.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlTextHolder
			// 
			this.pnlTextHolder.AutoScroll = true;
			this.pnlTextHolder.AutoScrollMargin = new System.Drawing.Size(4, 4);
			this.pnlTextHolder.ColorA = System.Drawing.Color.FromArgb(((System.Byte)(220)), ((System.Byte)(232)), ((System.Byte)(255)));
			this.pnlTextHolder.ColorB = System.Drawing.Color.White;
			this.pnlTextHolder.Controls.Add(this.picUnderShading);
			this.pnlTextHolder.Controls.Add(this.lpDocs);
			this.pnlTextHolder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlTextHolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.pnlTextHolder.GradientAngle = 90F;
			this.pnlTextHolder.Location = new System.Drawing.Point(1, 1);
			this.pnlTextHolder.Name = "pnlTextHolder";
			this.pnlTextHolder.Size = new System.Drawing.Size(182, 259);
			this.pnlTextHolder.TabIndex = 1;
			// 
			// picUnderShading
			// 
			this.picUnderShading.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picUnderShading.BackgroundImage")));
			this.picUnderShading.Dock = System.Windows.Forms.DockStyle.Top;
			this.picUnderShading.Location = new System.Drawing.Point(0, 0);
			this.picUnderShading.Name = "picUnderShading";
			this.picUnderShading.Size = new System.Drawing.Size(182, 3);
			this.picUnderShading.TabIndex = 9;
			this.picUnderShading.TabStop = false;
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
			// panel0LightBlue
			// 
			this.panel0LightBlue.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.panel0LightBlue.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(136)), ((System.Byte)(215)), ((System.Byte)(255)));
			this.panel0LightBlue.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel0LightBlue.BackgroundImage")));
			this.panel0LightBlue.Controls.Add(this.infoContainer1);
			this.panel0LightBlue.Controls.Add(this.panel1DarkBlue);
			this.panel0LightBlue.DockPadding.Bottom = 1;
			this.panel0LightBlue.DockPadding.Left = 1;
			this.panel0LightBlue.DockPadding.Right = 1;
			this.panel0LightBlue.DockPadding.Top = 2;
			this.panel0LightBlue.Location = new System.Drawing.Point(0, 0);
			this.panel0LightBlue.Name = "panel0LightBlue";
			this.panel0LightBlue.Size = new System.Drawing.Size(192, 288);
			this.panel0LightBlue.TabIndex = 0;
			// 
			// infoContainer1
			// 
			this.infoContainer1.Dock = System.Windows.Forms.DockStyle.Top;
			this.infoContainer1.Location = new System.Drawing.Point(1, 2);
			this.infoContainer1.Name = "infoContainer1";
			this.infoContainer1.Size = new System.Drawing.Size(190, 20);
			this.infoContainer1.TabIndex = 11;
			this.infoContainer1.TitleText = "Related Topics";
			// 
			// panel1DarkBlue
			// 
			this.panel1DarkBlue.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.panel1DarkBlue.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(49)), ((System.Byte)(143)), ((System.Byte)(239)));
			this.panel1DarkBlue.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1DarkBlue.BackgroundImage")));
			this.panel1DarkBlue.Controls.Add(this.panel2LightBlue);
			this.panel1DarkBlue.DockPadding.Bottom = 1;
			this.panel1DarkBlue.DockPadding.Left = 1;
			this.panel1DarkBlue.DockPadding.Right = 1;
			this.panel1DarkBlue.Location = new System.Drawing.Point(1, 22);
			this.panel1DarkBlue.Name = "panel1DarkBlue";
			this.panel1DarkBlue.Size = new System.Drawing.Size(190, 265);
			this.panel1DarkBlue.TabIndex = 0;
			// 
			// panel2LightBlue
			// 
			this.panel2LightBlue.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(136)), ((System.Byte)(215)), ((System.Byte)(255)));
			this.panel2LightBlue.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2LightBlue.BackgroundImage")));
			this.panel2LightBlue.Controls.Add(this.panel3White);
			this.panel2LightBlue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2LightBlue.DockPadding.Bottom = 1;
			this.panel2LightBlue.DockPadding.Left = 1;
			this.panel2LightBlue.DockPadding.Right = 1;
			this.panel2LightBlue.Location = new System.Drawing.Point(1, 0);
			this.panel2LightBlue.Name = "panel2LightBlue";
			this.panel2LightBlue.Size = new System.Drawing.Size(188, 264);
			this.panel2LightBlue.TabIndex = 0;
			// 
			// panel3White
			// 
			this.panel3White.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.panel3White.Controls.Add(this.panel4Grey);
			this.panel3White.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3White.DockPadding.All = 1;
			this.panel3White.Location = new System.Drawing.Point(1, 0);
			this.panel3White.Name = "panel3White";
			this.panel3White.Size = new System.Drawing.Size(186, 263);
			this.panel3White.TabIndex = 0;
			// 
			// panel4Grey
			// 
			this.panel4Grey.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(171)), ((System.Byte)(163)), ((System.Byte)(174)));
			this.panel4Grey.Controls.Add(this.pnlTextHolder);
			this.panel4Grey.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel4Grey.DockPadding.All = 1;
			this.panel4Grey.Location = new System.Drawing.Point(1, 1);
			this.panel4Grey.Name = "panel4Grey";
			this.panel4Grey.Size = new System.Drawing.Size(184, 261);
			this.panel4Grey.TabIndex = 0;
			// 
			// ilDocIcons
			// 
			this.ilDocIcons.ImageSize = new System.Drawing.Size(14, 18);
			this.ilDocIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilDocIcons.ImageStream")));
			this.ilDocIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// picClose
			// 
			this.picClose.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.picClose.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picClose.Image = ((System.Drawing.Image)(resources.GetObject("picClose.Image")));
			this.picClose.Location = new System.Drawing.Point(175, 6);
			this.picClose.Name = "picClose";
			this.picClose.Size = new System.Drawing.Size(14, 14);
			this.picClose.TabIndex = 9;
			this.picClose.TabStop = false;
			this.picClose.Click += new System.EventHandler(this.picClose_Click);
			// 
			// RelatedContentEmbossedPanel
			// 
			this.Controls.Add(this.picClose);
			this.Controls.Add(this.panel0LightBlue);
			this.Name = "RelatedContentEmbossedPanel";
			this.Size = new System.Drawing.Size(192, 288);
			this.pnlTextHolder.ResumeLayout(false);
			this.panel0LightBlue.ResumeLayout(false);
			this.panel1DarkBlue.ResumeLayout(false);
			this.panel2LightBlue.ResumeLayout(false);
			this.panel3White.ResumeLayout(false);
			this.panel4Grey.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Paint
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}
        #endregion

        #region Events
        private void picClose_Click(object sender, System.EventArgs e)
		{
			// This check is needed because raising an event with no subscribers would throw a
			// NullReferenceException.
			if (this.Close != null)
				this.Close (this, System.EventArgs.Empty);
		}

		private void lpDocs_ContentSelected(ContentSelectedEventArgs e)
		{
			this.OnContentSelected (e);
		}

		/// <summary>
		/// doc must not be null, since RelatedDocuments is read from it at once. If
		/// RelatedDocuments is null, the list is simply left empty.
		/// </summary>
		public void LoadDocuments (DocumentBase doc)
		{
			DocumentBaseCollection related = doc.RelatedDocuments;
			// Suspending layout avoids a relayout for every added item. ResumeLayout(true) then
			// does a single layout pass.
			this.lpDocs.SuspendLayout ();
			this.lpDocs.Clear ();
			if (related != null)
			{
				ContentListItem cli;
				foreach (DocumentBase relatedDoc in related)
				{
					cli = new ContentListItem (relatedDoc);
					cli.ImageList = this.ilDocIcons;
					// Every item gets the first icon in ilDocIcons, whatever the document is.
					cli.ImageIndex = 0;
					this.lpDocs.Items.Add (cli);
				}
			}
			this.lpDocs.ResumeLayout (true);
		}
		
		public void Clear ()
		{
			this.lpDocs.SuspendLayout ();
			this.lpDocs.Clear ();
			this.lpDocs.ResumeLayout (true);

		}
		/// <summary>
		/// Being protected internal, this can be called from subclasses and from elsewhere in the
		/// assembly to raise ContentSelected.
		/// </summary>
		protected internal void OnContentSelected (ContentSelectedEventArgs e)
		{
			if (this.ContentSelected != null)
				this.ContentSelected (e);
		}
        #endregion
    }
}
