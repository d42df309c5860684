/*
 * Lets the user prune the favourites menu. Load copies the items from
 * MenuControllerEx.GetFavourites into the list box, Remove deletes the selected entry, and OK
 * gathers the remaining entries, saves them and rebuilds the menu.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Ixbeto.DORVIZA.Config;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// The list box is a working copy. The favourites are saved only when OK is clicked, and Cancel
	/// discards the edits.
	/// </summary>
	public class frmOrganizeFavourites : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panButtonHolder;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Panel panMainControl;
		/// <summary>
		/// Holds the DORVIZAMenuItemEx objects themselves, so their ToString supplies the shown
		/// text and btnOK_Click casts each entry back.
		/// </summary>
		private System.Windows.Forms.ListBox listFavourites;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public frmOrganizeFavourites()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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


		/// <summary>
		/// OK runs its Click handler and then closes through its DialogResult; Remove has none, so
		/// the form stays open while items are removed.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmOrganizeFavourites));
			this.panButtonHolder = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.panMainControl = new System.Windows.Forms.Panel();
			this.listFavourites = new System.Windows.Forms.ListBox();
			this.panButtonHolder.SuspendLayout();
			this.panMainControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// panButtonHolder
			// 
			this.panButtonHolder.Controls.Add(this.btnCancel);
			this.panButtonHolder.Controls.Add(this.btnOK);
			this.panButtonHolder.Controls.Add(this.btnRemove);
			this.panButtonHolder.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panButtonHolder.Location = new System.Drawing.Point(0, 350);
			this.panButtonHolder.Name = "panButtonHolder";
			this.panButtonHolder.Size = new System.Drawing.Size(320, 56);
			this.panButtonHolder.TabIndex = 1;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(136, 16);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(224, 16);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRemove.Location = new System.Drawing.Point(8, 16);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(104, 23);
			this.btnRemove.TabIndex = 0;
			this.btnRemove.Text = "Remove selected";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// panMainControl
			// 
			this.panMainControl.Controls.Add(this.listFavourites);
			this.panMainControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panMainControl.Location = new System.Drawing.Point(0, 0);
			this.panMainControl.Name = "panMainControl";
			this.panMainControl.Size = new System.Drawing.Size(320, 350);
			this.panMainControl.TabIndex = 2;
			// 
			// listFavourites
			// 
			this.listFavourites.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listFavourites.HorizontalScrollbar = true;
			this.listFavourites.Location = new System.Drawing.Point(0, 0);
			this.listFavourites.Name = "listFavourites";
			this.listFavourites.Size = new System.Drawing.Size(320, 342);
			this.listFavourites.TabIndex = 0;
			// 
			// frmOrganizeFavourites
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(320, 406);
			this.Controls.Add(this.panMainControl);
			this.Controls.Add(this.panButtonHolder);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(328, 440);
			this.Name = "frmOrganizeFavourites";
			this.Text = "Organize Favourites";
			this.Load += new System.EventHandler(this.frmOrganizeFavourites_Load);
			this.panButtonHolder.ResumeLayout(false);
			this.panMainControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		private void frmOrganizeFavourites_Load(object sender, System.EventArgs e)
		{
			// Entries keep the order GetFavourites returns, since the list box is not sorted.
			DORVIZAMenuItemExCollection childNodes = MenuControllerEx.GetFavourites();
			foreach(DORVIZAMenuItemEx childNode in childNodes)
			{
				listFavourites.Items.Add(childNode);
			}
		}
		
		/// <summary>
		/// Removes only from the working list. It does nothing when no item is selected.
		/// </summary>
		private void btnRemove_Click(object sender, System.EventArgs e)
		{
			if(listFavourites.SelectedItem != null)
			{
				listFavourites.Items.Remove(listFavourites.SelectedItem);
			}
		}
		/// <summary>
		/// Gives the selected favourite, or null when no row is selected.
		/// </summary>
		private DORVIZAMenuItemEx getSelected()
		{
			if(listFavourites.SelectedItem != null)
			{
                return (DORVIZAMenuItemEx)listFavourites.SelectedItem;
			}
			return null;
		}
		/// <summary>
		/// Passes every remaining item in display order. If all were removed, an empty collection
		/// is saved.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Built fresh, so its order is the list box's current order.
			DORVIZAMenuItemExCollection newItems = new DORVIZAMenuItemExCollection();
			foreach(DORVIZAMenuItemEx listItem in listFavourites.Items)
			{
				newItems.Add(listItem);
			}
			MenuControllerEx.SaveFavourites(newItems);
			// The menu is rebuilt from what was saved, so it does not write the old items back.
			MenuControllerEx.SetUpFavouritesMenu();
		}
	}
}
