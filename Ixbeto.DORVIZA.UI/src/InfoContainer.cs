/*
 * Shows a titled header strip: a panel docked to the top, holding a bold label, with a background
 * image loaded from the control's resources. The two public properties pass straight through to
 * that panel's background image and that label's text. The designer text "Related Topics" holds
 * until TitleText is set.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI
{
    /// <summary>
    /// Summary description for InfoContainer.
    /// </summary>
    public class InfoContainer : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Panel pnlTopBarBG;
        private System.Windows.Forms.Label lblTitle;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public InfoContainer()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the header strip's resource image. A null value leaves the strip without a
        /// background image.
        /// </summary>
        public Image ContainerBackgroundImage
        {
            get
            {
                return pnlTopBarBG.BackgroundImage;
            }
            set
            {
                pnlTopBarBG.BackgroundImage = value;
            }
        }

        public string TitleText
        {
            get
            {
                return lblTitle.Text;
            }
            set
            {
                lblTitle.Text = value;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the designer container is disposed here; the panel and label go through the
            // base control's disposal of its child controls.
            if( disposing )
            {
                if (components != null) 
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(InfoContainer));
            this.pnlTopBarBG = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlTopBarBG.SuspendLayout();
            this.SuspendLayout();
            // pnlTopBarBG
            this.pnlTopBarBG.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlTopBarBG.BackgroundImage")));
            this.pnlTopBarBG.Controls.Add(this.lblTitle);
            this.pnlTopBarBG.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTopBarBG.Location = new System.Drawing.Point(0, 0);
            this.pnlTopBarBG.Name = "pnlTopBarBG";
            this.pnlTopBarBG.Size = new System.Drawing.Size(150, 21);
            this.pnlTopBarBG.TabIndex = 3;
            // lblTitle
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(8, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(138, 21);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Related Topics";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // InfoContainer
            this.Controls.Add(this.pnlTopBarBG);
            this.Name = "InfoContainer";
            this.Size = new System.Drawing.Size(150, 20);
            this.pnlTopBarBG.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
