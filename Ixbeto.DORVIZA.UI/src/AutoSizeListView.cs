/*
 * Keeps a ListView sized to its rows: the client height is set to fit every item, and when column
 * headers are hidden the control's width is split evenly across the columns. Both adjustments run
 * on layout, resize, selection change and the hiding ResumeLayout. In OnLayout and OnResize they
 * run before the base handler, and in the other two after it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Ixbeto.DORVIZA.UI
{
    public class AutoSizeListView : ListView
    {
        private System.ComponentModel.Container components;

        public AutoSizeListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Because this hides rather than overrides, the resize runs only when called through an
        /// AutoSizeListView reference.
        /// </summary>
        public new void ResumeLayout(bool performLayout)
        {
            base.ResumeLayout(performLayout);
            resizeHeight();
            resizeWidth();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            resizeHeight();
            resizeWidth();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            resizeHeight();
            resizeWidth();
            base.OnLayout(levent);
        }

        protected override void OnResize(EventArgs e)
        {
            resizeHeight();
            resizeWidth();
            base.OnResize(e);
        }

        void resizeHeight()
        {
            // Assumes every row is as tall as the first; for example, 3 items with a 17 px row
            // give a 51 px client height.
            if (Items.Count > 0)
            {
                Rectangle rect = this.GetItemRect(0);
                this.ClientSize = new Size(this.ClientSize.Width, rect.Height * this.Items.Count);
            }
            else
            {
                // With no items the height collapses to a fixed 10 px strip.
                this.ClientSize = new Size(this.ClientSize.Width, 10);
            }
        }

        void resizeWidth()
        {
            if (this.HeaderStyle == ColumnHeaderStyle.None)
            {
                // Integer division spreads the outer Width, so 100 px over 3 columns gives 33 px
                // each. With no columns the loop body never runs, so there is no division by zero.
                foreach (ColumnHeader header in this.Columns)
                {
                    header.Width = this.Width / this.Columns.Count;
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
            this.components = new System.ComponentModel.Container();
        }
    }
}
