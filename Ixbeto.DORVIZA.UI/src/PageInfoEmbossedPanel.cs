/*
 * Draws a framed summary box: colored panels nest inside one another, each docked with one pixel
 * of padding so its back color shows as a thin border around the next. The innermost scrolling
 * gradient holder contains the summary label. LoadContent and Clear set the label text and
 * re-measure it, and the holder's Resize event re-measures it as well. Clicking the close picture
 * raises Close through a private backing event.
 */
namespace Ixbeto.DORVIZA.UI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Embossed panel showing the summary of the current page.
	/// </summary>
	public class PageInfoEmbossedPanel : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The panels nest from 0 (outermost) to 4 (innermost). Panels 0 to 2 pad only the left,
		/// right and bottom, and panels 3 and 4 pad all four sides.
		/// </summary>
		private System.Windows.Forms.Panel panel0LightBlue;
		private System.Windows.Forms.Panel panel1DarkBlue;
		private System.Windows.Forms.Panel panel2LightBlue;
		private System.Windows.Forms.Panel panel3White;
		private System.Windows.Forms.Panel panel4Grey;
		private GradientPanel pnlTextHolder;
		private System.Windows.Forms.PictureBox picUnderShading;
		/// <summary>
		/// The label sits inside pnlTextHolder, which has AutoScroll set, so a summary taller than
		/// the holder scrolls instead of being cut off.
		/// </summary>
		private AutoSizeLabel lblSummary;
		/// <summary>
		/// Added to Controls before panel0LightBlue, so it lies above the panels in z-order,
		/// anchored at the top right.
		/// </summary>
		private System.Windows.Forms.PictureBox picClose;
		private InfoContainer infoContainer1;

		/// <summary>
		/// Backing field for Close. The add and remove accessors below forward to it, so only this
		/// class can raise the event.
		/// </summary>
		private event EventHandler closeEv;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// On close is triggered when the close button is pushed
		/// </summary>
		public event EventHandler Close
		{
			add
			{
				closeEv += value;
			}
			remove
			{
				closeEv -= value;
			}
		}

		/// <summary>
		/// ctor
		/// </summary>
		public PageInfoEmbossedPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// for the text holding panel resize
			pnlTextHolder.Resize += new EventHandler(pnlTextHolder_Resize);
		}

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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PageInfoEmbossedPanel));
			this.pnlTextHolder = new Ixbeto.DORVIZA.UI.GradientPanel();
			this.lblSummary = new Ixbeto.DORVIZA.UI.AutoSizeLabel();
			this.picUnderShading = new System.Windows.Forms.PictureBox();
			this.panel0LightBlue = new System.Windows.Forms.Panel();
			this.infoContainer1 = new Ixbeto.DORVIZA.UI.InfoContainer();
			this.panel1DarkBlue = new System.Windows.Forms.Panel();
			this.panel2LightBlue = new System.Windows.Forms.Panel();
			this.panel3White = new System.Windows.Forms.Panel();
			this.panel4Grey = new System.Windows.Forms.Panel();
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
			this.pnlTextHolder.Controls.Add(this.lblSummary);
			this.pnlTextHolder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlTextHolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.pnlTextHolder.GradientAngle = 90F;
			this.pnlTextHolder.Location = new System.Drawing.Point(1, 1);
			this.pnlTextHolder.Name = "pnlTextHolder";
			this.pnlTextHolder.Size = new System.Drawing.Size(182, 261);
			this.pnlTextHolder.TabIndex = 1;
			// 
			// lblSummary
			// 
			this.lblSummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblSummary.BackColor = System.Drawing.Color.Transparent;
			this.lblSummary.Font = new System.Drawing.Font("Tahoma", 9F);
			this.lblSummary.Location = new System.Drawing.Point(12, 14);
			this.lblSummary.Name = "lblSummary";
			this.lblSummary.Size = new System.Drawing.Size(156, 0);
			this.lblSummary.TabIndex = 10;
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
			// panel0LightBlue
			// 
			this.panel0LightBlue.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel0LightBlue.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(136)), ((System.Byte)(215)), ((System.Byte)(255)));
			this.panel0LightBlue.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel0LightBlue.BackgroundImage")));
			this.panel0LightBlue.Controls.Add(this.infoContainer1);
			this.panel0LightBlue.Controls.Add(this.panel1DarkBlue);
			this.panel0LightBlue.DockPadding.Bottom = 1;
			this.panel0LightBlue.DockPadding.Left = 1;
			this.panel0LightBlue.DockPadding.Right = 1;
			this.panel0LightBlue.Location = new System.Drawing.Point(0, 0);
			this.panel0LightBlue.Name = "panel0LightBlue";
			this.panel0LightBlue.Size = new System.Drawing.Size(192, 288);
			this.panel0LightBlue.TabIndex = 0;
			// 
			// infoContainer1
			// 
			this.infoContainer1.Dock = System.Windows.Forms.DockStyle.Top;
			this.infoContainer1.Location = new System.Drawing.Point(1, 0);
			this.infoContainer1.Name = "infoContainer1";
			this.infoContainer1.Size = new System.Drawing.Size(190, 20);
			this.infoContainer1.TabIndex = 11;
			this.infoContainer1.TitleText = "Page Summary";
			// 
			// panel1DarkBlue
			// 
			this.panel1DarkBlue.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1DarkBlue.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(49)), ((System.Byte)(143)), ((System.Byte)(239)));
			this.panel1DarkBlue.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1DarkBlue.BackgroundImage")));
			this.panel1DarkBlue.Controls.Add(this.panel2LightBlue);
			this.panel1DarkBlue.DockPadding.Bottom = 1;
			this.panel1DarkBlue.DockPadding.Left = 1;
			this.panel1DarkBlue.DockPadding.Right = 1;
			this.panel1DarkBlue.Location = new System.Drawing.Point(1, 20);
			this.panel1DarkBlue.Name = "panel1DarkBlue";
			this.panel1DarkBlue.Size = new System.Drawing.Size(190, 267);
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
			this.panel2LightBlue.Size = new System.Drawing.Size(188, 266);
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
			this.panel3White.Size = new System.Drawing.Size(186, 265);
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
			this.panel4Grey.Size = new System.Drawing.Size(184, 263);
			this.panel4Grey.TabIndex = 0;
			// 
			// picClose
			// 
			this.picClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.picClose.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picClose.Image = ((System.Drawing.Image)(resources.GetObject("picClose.Image")));
			this.picClose.Location = new System.Drawing.Point(175, 5);
			this.picClose.Name = "picClose";
			this.picClose.Size = new System.Drawing.Size(14, 14);
			this.picClose.TabIndex = 9;
			this.picClose.TabStop = false;
			this.picClose.Click += new System.EventHandler(this.picClose_Click);
			// 
			// PageInfoEmbossedPanel
			// 
			this.Controls.Add(this.picClose);
			this.Controls.Add(this.panel0LightBlue);
			this.Name = "PageInfoEmbossedPanel";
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

		/// <summary>
		/// paints the control
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			base.OnPaint (pe);
		}


		/// <summary>
		/// Raises Close with this panel as sender. The null check skips raising when no handler is
		/// attached.
		/// </summary>
		private void picClose_Click(object sender, System.EventArgs e)
		{
			if (closeEv != null)
			{
				closeEv(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Re-measures the summary whenever the scrolling holder changes size, so the label follows
		/// the new width.
		/// </summary>
		private void pnlTextHolder_Resize(object sender, System.EventArgs e)
		{
			lblSummary.ResizeText();
		}

		/// <summary>
		/// loads controls with text from document information
		/// </summary>
		/// <param name="doc"></param>
		public void LoadContent(Document doc)
		{
			// ResizeText follows each Text change because the label starts at height 0 and only
			// takes its size from that call.
			lblSummary.Text = doc.Summary;
			lblSummary.ResizeText();
		}

		/// <summary>
		/// clears out the contents of the summary label
		/// </summary>
		public void Clear()
		{
			// An empty summary is re-measured too, so the label shrinks back.
			lblSummary.Text = "";
			lblSummary.ResizeText();
		}
	}
}
