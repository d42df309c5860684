/*
 * Fills a panel's client area with a linear gradient from ColorA to ColorB at GradientAngle
 * degrees, and repaints the panel and its children whenever it is resized or laid out.
 */
namespace Ixbeto.DORVIZA.UI
{

    public class GradientPanel : System.Windows.Forms.Panel
    {
        public GradientPanel()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // UserPaint with AllPaintingInWmPaint sends all drawing through OnPaint without a
            // separate background erase, and DoubleBuffer draws off-screen first, so repainting on
            // every resize does not flicker.
            this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
            this.SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);
            this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
        }

        private System.Drawing.Color _colorA = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlLight);
        private System.Drawing.Color _colorB = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark);
        /// <summary>
        /// 90 degrees runs the gradient top to bottom, with ColorA at the top edge and ColorB at
        /// the bottom.
        /// </summary>
        private float _gradientAngle = 90;

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            // A zero-width or zero-height client rectangle makes the brush constructor throw
            // ArgumentException, which is caught so that the paint draws nothing.
            try {
                System.Drawing.Brush b = new System.Drawing.Drawing2D.LinearGradientBrush(this.ClientRectangle, _colorA, _colorB, _gradientAngle);
                e.Graphics.FillRectangle(b, this.ClientRectangle);
            } catch (System.ArgumentException ex) {
            }
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            // Passing true also invalidates the child controls, because the gradient is stretched
            // to the new size.
            this.Invalidate(true);
        }

        protected override void OnLayout(System.Windows.Forms.LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            this.Invalidate(true);
        }

        public System.Drawing.Color ColorA
        {
            get { return _colorA; }
            set { _colorA = value; }
        }

        public System.Drawing.Color ColorB
        {
            get { return _colorB; }
            set { _colorB = value; }
        }

        public float GradientAngle
        {
            get { return _gradientAngle; }
            set { _gradientAngle = value; }
        }

        #region " Component Designer generated code "

        //Component overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                if ((components != null)) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Created by InitializeComponent and released in Dispose only when disposing is true.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
