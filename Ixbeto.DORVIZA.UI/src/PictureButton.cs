/*
 * Makes a PictureBox act as an image button. It swaps its Image among the normal, hover and
 * disabled pictures as the mouse enters and leaves and as Enabled changes. It shows a hand cursor
 * on hover and holds a tooltip text through its own ToolTip. Image changes only in these handlers,
 * so the first picture shown is whatever Image holds until one of them fires.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Ixbeto.DORVIZA.UI
{
    public class PictureButton : PictureBox
    {
        private System.ComponentModel.IContainer components;

        private Image _hover;
        private Image _normal;
        private Image _disabled;
        /// <summary>
        /// Created in the constructor; ShowAlways lets the tip appear even when the containing form
        /// is not active.
        /// </summary>
        private ToolTip _toolTip;

        public PictureButton()
        {
            InitializeComponent();
            _toolTip = new ToolTip();
            _toolTip.ShowAlways = true;
        }

        /// <summary>
        /// Reads and writes the text registered for this control on the private ToolTip, and falls
        /// back to an empty string when the ToolTip is absent.
        /// </summary>
        public string ToolTipText
        {
            get
            {
                if (_toolTip != null)
                {
                    return _toolTip.GetToolTip(this);
                }
                else
                {
                    return String.Empty;
                }
            }
            set
            {
                if (_toolTip != null)
                {
                    _toolTip.SetToolTip(this, value);
                }
            }
        }

        public Image HoverImage
        {
            set { _hover = value; }
            get { return _hover; }
        }

        public Image NormalImage
        {
            set { _normal = value; }
            get { return _normal; }
        }

        public Image DisabledImage
        {
            set { _disabled = value; }
            get { return _disabled; }
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            this.Cursor = Cursors.Hand;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Without a hover image the current picture stays as it is.
            if (_hover != null)
                Image = _hover;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Restores the picture matching the current Enabled state. If that picture is unset,
            // the hover image stays shown.
            if (this.Enabled && _normal!= null )
            {
                Image = _normal;
            }
            else if(!this.Enabled && _disabled != null )
            {
                Image = _disabled;
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // The swap is skipped entirely when no disabled image is set, so a button without one
            // keeps its current picture. Otherwise, enabling assigns NormalImage as it stands.
            if (_disabled != null)
            {
                if (this.Enabled)
                {
                    Image = _normal;
                }
                else
                {
                    Image = _disabled;
                }
            }
        }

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
        }
    }
}
