/*
 * A WinForms user control for one tab: a panel shows a background image, a bold white caption
 * label and an optional close picture. Left clicks on the panel and label arrive through a
 * DORVIZAMouseHelper and are re-raised as this control's Click event. The close picture and the
 * context menu items only raise close and favourites events for subscribers to handle. The close
 * picture switches among the three ilClose images by focus and hover. A set caption is repainted,
 * shortened with a trailing ".." until it fits the label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI{
	public class DORVIZATabButton : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel panImageHolder;
		private System.Windows.Forms.Label labButton;
		private Image _currentImage;
		private string _caption = "";
		private bool _isCaptionVisible = true;
		private bool _hasFocus;
		private bool _isContextMenuVisible;
		private System.Windows.Forms.ContextMenu tabPopupMenu;
		private System.Windows.Forms.MenuItem miCloseTab;
		private System.Windows.Forms.MenuItem miCloseOtherTabs;
		private System.Windows.Forms.MenuItem miBookmarkTab;
		private DORVIZAMouseHelper mh;
		private System.Windows.Forms.PictureBox picClose;
		private System.Windows.Forms.MenuItem miCloseAllTabs;
		private System.Windows.Forms.ImageList ilClose;
		private System.Windows.Forms.MenuItem miBookmarkAllTabs;
		private System.Windows.Forms.MenuItem miSplit1;
		private System.Windows.Forms.MenuItem miSplit2;
		private System.Windows.Forms.MenuItem miTabOptions;
		private System.Windows.Forms.ToolTip hint;

		private System.ComponentModel.IContainer components;

		// clicked
		public new event System.EventHandler Click;


		//close tab clicked
		public event EventHandler CloseTab;
		public event EventHandler CloseAllTabs;
		public event EventHandler CloseOtherTabs;
		public event EventHandler AddTabToFavourites;
		public event EventHandler AddAllTabsToFavourites;


		/// <summary>
		/// Without an argument the close picture stays hidden.
		/// </summary>
		public DORVIZATabButton():this(false)
{}

public DORVIZATabButton(bool isCloseButtonVisible)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            
			picClose.Visible = isCloseButtonVisible;

			// The panel and label are registered so that clicks on them, and not only on the
			// control's bare surface, reach OnLeftClick.
			mh = new DORVIZAMouseHelper(this);
			mh.AddControl(panImageHolder);
			mh.AddControl(labButton);
			mh.LeftClick +=new EventHandler(OnLeftClick);
			
			// InitializeComponent attaches tabPopupMenu to both children, so it is detached here;
			// the menu appears only after IsContextMenuVisible is set to true.
			_isContextMenuVisible = false;
			panImageHolder.ContextMenu = null;
			labButton.ContextMenu = null;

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

		public bool IsCaptionVisible
		{
			set
			{
				_isCaptionVisible = value;
			}
		}

		public bool HasFocus
		{
			get
			{
				return _hasFocus;
			}
			set
			{
				_hasFocus = value;
				// The close image is refreshed at once so it matches the new focus state without
				// waiting for a mouse leave.
				setUpNeutralCloseImage();
			}
		}

		public bool IsContextMenuVisible
		{
			set
			{
				_isContextMenuVisible = value;
				if (_isContextMenuVisible)
				{
					panImageHolder.ContextMenu = tabPopupMenu;
					labButton.ContextMenu = tabPopupMenu;
				}
				else
				{
					panImageHolder.ContextMenu = null;
					labButton.ContextMenu = null;
				}
			}
		}

		/// <summary>
		/// Counts characters for which Char.IsWhiteSpace is true, so "a b\tc" gives 2.
		/// </summary>
		private int countSpaces(string str)
		{
			int count=0;

			for(int i = 0; i<str.Length; i++)
			{
				if (Char.IsWhiteSpace(str,i))
				{
					count++;
				}
			}
			return count;
		}

		public string Caption
		{
			get
			{
				return _caption;
			}
			set
			{
				// Doubling ampersands makes the label show a literal "&" rather than treat it as a
				// mnemonic marker, so "A&B" is stored as "A&&B".
				_caption = value.Replace("&","&&");
				
				if (_caption!=null)
				{
					hint.SetToolTip(panImageHolder, _caption);
					hint.SetToolTip(labButton, _caption);
				}
					// Invalidating the label makes labButton_Paint run, and that is where Text is
					// actually set.
					labButton.Invalidate();
			}
		}

		public Image Image
		{
			get
			{
				return _currentImage;
			}
			set
			{
				_currentImage = value;
				panImageHolder.BackgroundImage = _currentImage;
			}
		}

		private void setUpNeutralCloseImage()
		{
			if (_hasFocus)
			{
				// Index 0 is the neutral image for a focused tab, 2 for an unfocused one; index 1
				// is used while the mouse hovers.
				picClose.Image = ilClose.Images[0];
			}
			else
			{
				picClose.Image  = ilClose.Images[2];
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DORVIZATabButton));
			this.panImageHolder = new System.Windows.Forms.Panel();
			this.tabPopupMenu = new System.Windows.Forms.ContextMenu();
			this.miCloseTab = new System.Windows.Forms.MenuItem();
			this.miCloseAllTabs = new System.Windows.Forms.MenuItem();
			this.miCloseOtherTabs = new System.Windows.Forms.MenuItem();
			this.miSplit1 = new System.Windows.Forms.MenuItem();
			this.miBookmarkTab = new System.Windows.Forms.MenuItem();
			this.miBookmarkAllTabs = new System.Windows.Forms.MenuItem();
			this.miSplit2 = new System.Windows.Forms.MenuItem();
			this.miTabOptions = new System.Windows.Forms.MenuItem();
			this.picClose = new System.Windows.Forms.PictureBox();
			this.labButton = new System.Windows.Forms.Label();
			this.ilClose = new System.Windows.Forms.ImageList(this.components);
			this.hint = new System.Windows.Forms.ToolTip(this.components);
			this.panImageHolder.SuspendLayout();
			this.SuspendLayout();
			// 
			// panImageHolder
			// 
			this.panImageHolder.ContextMenu = this.tabPopupMenu;
			this.panImageHolder.Controls.Add(this.picClose);
			this.panImageHolder.Controls.Add(this.labButton);
			this.panImageHolder.Location = new System.Drawing.Point(0, 0);
			this.panImageHolder.Name = "panImageHolder";
			this.panImageHolder.Size = new System.Drawing.Size(130, 27);
			this.panImageHolder.TabIndex = 1;
			// 
			// tabPopupMenu
			// 
			this.tabPopupMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.miCloseTab,
																						 this.miCloseAllTabs,
																						 this.miCloseOtherTabs,
																						 this.miSplit1,
																						 this.miBookmarkTab,
																						 this.miBookmarkAllTabs,
																						 this.miSplit2,
																						 this.miTabOptions});
			// 
			// miCloseTab
			// 
			this.miCloseTab.Index = 0;
			this.miCloseTab.Text = "Close Tab";
			this.miCloseTab.Click += new System.EventHandler(this.miCloseTab_Click);
			// 
			// miCloseAllTabs
			// 
			this.miCloseAllTabs.Index = 1;
			this.miCloseAllTabs.Text = "Close all Tabs";
			this.miCloseAllTabs.Click += new System.EventHandler(this.miCloseAllTabs_Click);
			// 
			// miCloseOtherTabs
			// 
			this.miCloseOtherTabs.Index = 2;
			this.miCloseOtherTabs.Text = "Close Other Tabs";
			this.miCloseOtherTabs.Click += new System.EventHandler(this.miCloseOtherTabs_Click);
			// 
			// miSplit1
			// 
			this.miSplit1.Index = 3;
			this.miSplit1.Text = "-";
			// 
			// miBookmarkTab
			// 
			this.miBookmarkTab.Index = 4;
			this.miBookmarkTab.Text = "Add this page to your Favorites";
			this.miBookmarkTab.Click += new System.EventHandler(this.miBookmarkTab_Click);
			// 
			// miBookmarkAllTabs
			// 
			this.miBookmarkAllTabs.Index = 5;
			this.miBookmarkAllTabs.Text = "Add all pages to your Favorites";
			this.miBookmarkAllTabs.Click += new System.EventHandler(this.miBookmarkAllTabs_Click);
			// 
			// miSplit2
			// 
			this.miSplit2.Index = 6;
			this.miSplit2.Text = "-";
			// 
			// miTabOptions
			// 
			this.miTabOptions.Index = 7;
			this.miTabOptions.Text = "Tab Options";
			this.miTabOptions.Click += new System.EventHandler(this.miTabOptions_Click);
			// 
			// picClose
			// 
			this.picClose.BackColor = System.Drawing.Color.Transparent;
			this.picClose.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picClose.Image = ((System.Drawing.Image)(resources.GetObject("picClose.Image")));
			this.picClose.Location = new System.Drawing.Point(115, 3);
			this.picClose.Name = "picClose";
			this.picClose.Size = new System.Drawing.Size(13, 13);
			this.picClose.TabIndex = 1;
			this.picClose.TabStop = false;
			this.picClose.Visible = false;
			this.picClose.Click += new System.EventHandler(this.picClose_Click);
			this.picClose.MouseEnter += new System.EventHandler(this.picClose_MouseEnter);
			this.picClose.MouseLeave += new System.EventHandler(this.picClose_MouseLeave);
			// 
			// labButton
			// 
			this.labButton.BackColor = System.Drawing.Color.Transparent;
			this.labButton.ContextMenu = this.tabPopupMenu;
			this.labButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labButton.ForeColor = System.Drawing.Color.White;
			this.labButton.Location = new System.Drawing.Point(5, 8);
			this.labButton.Name = "labButton";
			this.labButton.Size = new System.Drawing.Size(109, 27);
			this.labButton.TabIndex = 0;
			this.labButton.Paint += new System.Windows.Forms.PaintEventHandler(this.labButton_Paint);
			// 
			// ilClose
			// 
			this.ilClose.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.ilClose.ImageSize = new System.Drawing.Size(13, 13);
			this.ilClose.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilClose.ImageStream")));
			this.ilClose.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// DORVIZATabButton
			// 
			this.Controls.Add(this.panImageHolder);
			this.Name = "DORVIZATabButton";
			this.Size = new System.Drawing.Size(130, 4);
			this.panImageHolder.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Re-raised with this control as sender, whichever child was clicked.
		/// </summary>
		private void OnLeftClick(object sender, System.EventArgs e)
		{
			if(Click != null)
			{
				Click(this, e);
			}

		}
		private void miCloseTab_Click(object sender, System.EventArgs e)
		{
			if (CloseTab != null)
			{
				CloseTab(this, e);
			}	
		}

		private void miCloseOtherTabs_Click(object sender, System.EventArgs e)
		{
			if (CloseOtherTabs != null)
			{
				CloseOtherTabs(this, e);
			}	
		}

		/// <summary>
		/// The close picture raises the same CloseTab event as the "Close Tab" menu item.
		/// </summary>
		private void picClose_Click(object sender, System.EventArgs e)
		{
			if (CloseTab != null)
			{
				CloseTab(this, e);
			}	
		}

		private void miCloseAllTabs_Click(object sender, System.EventArgs e)
		{
			if (CloseAllTabs != null)
			{
				CloseAllTabs(this, e);
			}	
		}

		private void miBookmarkTab_Click(object sender, System.EventArgs e)
		{
			if(AddTabToFavourites != null)
			{
				AddTabToFavourites(this, e);
			}
		}

		private void miBookmarkAllTabs_Click(object sender, System.EventArgs e)
		{
			
			if(AddAllTabsToFavourites != null)
			{
				AddAllTabsToFavourites(this, e);
			}
		}

		private void picClose_MouseLeave(object sender, System.EventArgs e)
		{
			setUpNeutralCloseImage();
		}

		private void picClose_MouseEnter(object sender, System.EventArgs e)
		{
			picClose.Image = ilClose.Images[1];
		}

		private void labButton_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (_isCaptionVisible)
			{
				bool addFullstop = false;	

				// The loop drops one character at a time and re-measures with ".." appended, so it
				// stops once the shortened text plus ".." fits the label width. The shortened text
				// overwrites _caption, so Caption returns the trimmed version afterwards.
				SizeF sfCaption = e.Graphics.MeasureString(_caption, labButton.Font);
				while (sfCaption.Width > labButton.Width)
				{
					addFullstop = true;

					_caption = _caption.Substring(0, _caption.Length - 1);
					sfCaption = e.Graphics.MeasureString(_caption + "..", labButton.Font);
				}
				
				// The ".." is added only if at least one character was removed.
				if (addFullstop)
					_caption += "..";
				
				labButton.Text = _caption;
			}
		}

		private void miTabOptions_Click(object sender, System.EventArgs e)
		{
		// The options dialog is modal, so this handler returns only after it closes.
		TabOptions dlg = new TabOptions();
			dlg.ShowDialog();
		}

	}
}
