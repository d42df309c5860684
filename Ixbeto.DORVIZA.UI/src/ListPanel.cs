/*
 * Lists content items as rows, each made of an icon and a link label. Adding to the Items
 * collection raises ItemAdded, and the handler builds both controls and places them by the current
 * item count. Layout, resize and ResumeLayout all recompute the client size: the height from the
 * number of items and the width from the widest label. A shared mouse helper sends a left click to
 * the ContentSelected event and a middle click to a new section tab. Clear removes both the
 * controls and the items.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Ixbeto.DORVIZA.UI;

namespace Ixbeto.DORVIZA.UI
{
    /// <summary>
    /// Summary description for ListPanel.
    /// </summary>
    public class ListPanel : System.Windows.Forms.Panel
    {
        private System.ComponentModel.Container components = null;
        private DORVIZAMouseHelper mh;
        
        private ContentListItemCollection _items = new ContentListItemCollection();

        /// <summary>
        /// Row pitch in pixels. It is used for label placement and for the panel height.
        /// </summary>
        private int _labelHeight = 19;

        public ListPanel()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // The handler is attached to the collection created with the panel, so items added to
            // it gain their controls at once.
            _items.ItemAdded += new ContentListItemCollection.ListItemAddedEventHandler(_items_ItemAdded);
            // The helper wraps the panel, and each label is registered with it, so clicks arrive
            // with the label as sender.
            mh = new DORVIZAMouseHelper(this);
            mh.MiddleClick += new EventHandler(mh_MiddleClick);
            mh.LeftClick += new EventHandler(mh_LeftClick);
        }

        public ContentListItemCollection Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Calling the base class OnPaint
                base.OnPaint(e);
        }
        

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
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
        }
        #endregion

        private void _items_ItemAdded(ListItemAddedEventArgs e)
        {
            LinkLabel l = new LinkLabel();
            l.Text = e.Item.ItemContent.Name;
            // The Tag carries the list item back to the click handlers.
            l.Tag = e.Item;
            l.MouseEnter += new EventHandler(l_MouseEnter);
            l.MouseLeave += new EventHandler(l_MouseLeave);
            mh.AddControl(l);

            l.Height = _labelHeight;
            l.Font = this.Font;
            l.LinkColor = this.ForeColor;
            l.LinkBehavior = LinkBehavior.NeverUnderline;
            l.AutoSize = true;

            

            Image listIcon = e.Item.ImageList.Images[e.Item.ImageIndex];
            // The row index is Count - 1, so placement relies on the new item already being
            // counted when ItemAdded fires. For example, the third item gives 2 * 19 = 38.
            int yPos = ((_items.Count - 1) * _labelHeight);
            l.Location = new Point(16, yPos);

            PictureBox p = new PictureBox();
            p.Image = listIcon;
            // The icon sits at x = 2 and 2 pixels above its label, which starts at x = 16. For the
            // third row the icon's top is at 36.
            p.Location = new Point(2, yPos - 2);
            p.Width = 10;
            p.Height = 20;

                    
            this.Controls.Add(l);
            this.Controls.Add(p);
        }

        /// <summary>
        /// Declared with new rather than override, so the size is recomputed only when this method
        /// is called through a ListPanel reference.
        /// </summary>
        public new void ResumeLayout(bool performLayout)
        {
            base.ResumeLayout(performLayout);
            this.resizeHeight();
            this.resizeWidth();

        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            this.resizeHeight();
            this.resizeWidth();
            base.OnLayout (levent);

        }

        protected override void OnResize(EventArgs e)
        {
            this.resizeHeight();
            this.resizeWidth();
            base.OnResize (e);
        }

        private void resizeHeight()
        {
            if (this._items.Count > 0)
            {
                // With 3 items the client height is 19 * 3 + 20 = 77.
                this.ClientSize = new Size(this.ClientSize.Width, (_labelHeight * this.Items.Count) + 20); // height is the item height
            }
            else
            {
                // An empty list collapses to a 10-pixel strip.
                this.ClientSize = new Size(this.ClientSize.Width, 10);

            }
        }

        private void resizeWidth()
        {
            int width = 0;
            // PictureBoxes are skipped. The width is the widest LinkLabel plus 25 pixels, for
            // example a 100-pixel label gives 125, and with no labels the width becomes 0.
            foreach (Control c in this.Controls)
            {
                if (c is LinkLabel && c.Width + 25 > width)
                {
                    width = c.Width + 25;
                }
            }

            this.ClientSize = new Size(width, this.ClientSize.Height);
        }

        #region mouse management
        private void mh_MiddleClick(object sender, EventArgs e)
        {
            LinkLabel l = sender as LinkLabel;
            if (l != null)
            {
                ContentListItem i = l.Tag as ContentListItem;
                // The tab is opened from the item's content name and ID.
                SectionTabsController.AddTab(i.ItemContent.Name, i.ItemContent.ID, false);
            }
        }

        private void mh_LeftClick(object sender, EventArgs e)
        {
            LinkLabel l = sender as LinkLabel;
            if (l == null)
                return;
            ContentListItem i = l.Tag as ContentListItem;
            if (i == null)
                return;
            // A left click on a label raises ContentSelected with that item's content. Clicks
            // whose sender is not a label carrying a list item are ignored.
            ContentSelectedEventArgs ce = new ContentSelectedEventArgs(i.ItemContent);
            this.OnContentSelected(ce);
            
        }
        #endregion


        public void Clear()
        {
            // Clearing the controls alone would leave the item count, and so the height and next
            // row position, unchanged. Clearing both resets placement to row 0.
            this.Controls.Clear();
            _items.Clear();
        }

        private void l_MouseEnter(object sender, EventArgs e)
        {
            LinkLabel l = sender as LinkLabel;
            if (l == null)
                return;
            // The hover colour holds until MouseLeave restores the panel's ForeColor.
            l.LinkColor = Color.FromArgb(99, 138, 206);
        }

        private void l_MouseLeave(object sender, EventArgs e)
        {
            LinkLabel l = sender as LinkLabel;
            if (l == null)
                return;
            l.LinkColor = this.ForeColor;
        }

        #region ContentSelected event
        public event ContentSelectedEventHandler ContentSelected;

        protected internal void OnContentSelected(ContentSelectedEventArgs e)
        {
            if (this.ContentSelected != null)
            {
                this.ContentSelected(e);
            }
        }
        #endregion

    }

    /// <summary>
    /// OnPaint is overridden with an empty body, so the base painting code and any Paint handlers
    /// do not run for this label.
    /// </summary>
    public class ContentLinkLabel : AutoSizeLinkLabel
    {
        public ContentListItem ListItem;

        public ContentLinkLabel(ContentListItem item)
        {
            this.ListItem = item;
            this.Text = item.ItemContent.Name;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
        }
    }

    /// <summary>
    /// Carries the added item to ItemAdded handlers such as the row builder above.
    /// </summary>
    public class ListItemAddedEventArgs : EventArgs
    {
        public ContentListItem Item;
        public ListItemAddedEventArgs(ContentListItem item)
        {
            this.Item = item;
        }
    }


}
