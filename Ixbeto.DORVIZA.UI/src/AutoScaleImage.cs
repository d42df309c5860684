using System.Drawing;
using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI
{
    /// <summary>
    /// Summary description for AutoScaleImage.
    /// </summary>
    public class AutoScaleImage : PictureBox
    {
        /// <summary>
        /// Holds designer-created components so that Dispose can release them together with the
        /// picture box.
        /// </summary>
        private System.ComponentModel.Container components;

        public AutoScaleImage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Touches the current image and then lets the base class
        /// handle the drawing of the image in the picturebox.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            //  Get a reference to the current picture
            Image currPicture = Image;
            // A null Image skips straight to the base painting, so an empty box paints as a plain
            // PictureBox would.
            if (currPicture != null)
            {
                //  Copy the current picture to a new bitmap
                Bitmap tempPicture = new Bitmap(currPicture);
                //  Reference the graphics object of the copy, which any picture format allows
                Graphics picGraphics = Graphics.FromImage(tempPicture);
                picGraphics.Dispose();
                tempPicture.Dispose();
            }
            //  Let the base handle the rest passing the argument as normal
            base.OnPaint(e);
        }

        /// <summary>
        /// Releases the designer components only on an explicit dispose; during finalization other
        /// managed objects must not be touched. The base call always runs last so the PictureBox
        /// cleans up after this class.
        /// </summary>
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

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
