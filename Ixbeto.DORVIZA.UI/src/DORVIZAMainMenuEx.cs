/*
 * Builds the main window's menu bar entirely in the constructor. Each item is a public field, so
 * code outside the class can reach it to handle clicks or change its state, and the constructor
 * groups the items under six top-level menus: File, Edit, Favourites, Recent Pages, Tools and
 * Help. Favourites and Recent Pages are QMenuItem objects added straight to the bar, and
 * Favourites starts with its two commands and a separator. Paste is the only item that starts
 * disabled.
 */
using System.Windows.Forms;
using Qios.DevSuite.Components;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// The main window's menu. Favourites and Recent Pages are menu items whose pages
	/// MenuControllerEx keeps; the other items are clicked through to the main window.
	/// </summary>
	public class DORVIZAMainMenuEx : MainMenu
	{
		/// <summary>
		/// Standard items get their captions from the constructor argument, where &amp; marks the
		/// access key.
		/// </summary>
		public MenuItem MPMMMPrintMenuItem = new MenuItem("&Print...");
		public MenuItem DORVIZAPageSetupMenuItem = new MenuItem("Page Set&up...");
		public MenuItem ExportMenuItem = new MenuItem("&Export to Web...");
		public MenuItem ImportMenuItem = new MenuItem("&Import Methodology Data...");
		public MenuItem UpdateContentMenuItem = new MenuItem("&Update Content");
		public MenuItem CopyMenuItem = new MenuItem("&Copy Page");
		public MenuItem DORVIZAPasteMenuItem = new MenuItem("&Paste Page");
		public MenuItem SaveAsMenuItem = new MenuItem("Save Page &As...");
		/// <summary>
		/// QMenuItem items get no caption here; the constructor sets each one through Title.
		/// </summary>
		public QMenuItem DORVIZAFavouritesMenuItem = new QMenuItem();
		public QMenuItem AddToFavouritesMenuItem = new QMenuItem();
		public QMenuItem OrganizeFavouritesMenuItem = new QMenuItem();
		public QMenuItem DORVIZARecentPagesMenuItem = new QMenuItem();
		public MenuItem ManageMethodologiesMenuItem = new MenuItem("&Manage Methodologies...");
		public MenuItem MethodologyIndexMenuItem = new MenuItem("Methodology &Index...");
		public MenuItem SettingsMenuItem = new MenuItem("&Options...");
		public MenuItem DORVIZAIntroductionPageMenuItem = new MenuItem("&Introduction");
		public MenuItem AboutMenuItem = new MenuItem("&About DORVIZA...");

		public DORVIZAMainMenuEx()
		{
			DORVIZAFavouritesMenuItem.Title = "F&avourites";
			AddToFavouritesMenuItem.Title = "&Add to Favourites";
			OrganizeFavouritesMenuItem.Title = "&Organize Favourites...";
			// This item, titled "-", is placed at index 2, after the two Favourites commands.
			QMenuItem separator = new QMenuItem();
			separator.Title = "-";
			// The explicit indexes 0, 1 and 2 fix the order: Add, then Organize, then the
			// separator.
			DORVIZAFavouritesMenuItem.MenuItems.Insert(0, AddToFavouritesMenuItem);
			DORVIZAFavouritesMenuItem.MenuItems.Insert(1, OrganizeFavouritesMenuItem);
			DORVIZAFavouritesMenuItem.MenuItems.Insert(2, separator);
			DORVIZARecentPagesMenuItem.Title = "&Recent Pages";
			// Nothing in this class enables Paste, so it stays disabled until other code sets
			// Enabled.
			DORVIZAPasteMenuItem.Enabled = false;

			// The order of the Add calls is the order on the menu bar; a WinForms MenuItem
			// captioned "-" draws a separator between Page Setup and Export.
			MenuItems.Add(new MenuItem("&File", new MenuItem[] { MPMMMPrintMenuItem, DORVIZAPageSetupMenuItem, new MenuItem("-"),
				ExportMenuItem, ImportMenuItem, UpdateContentMenuItem }));
			MenuItems.Add(new MenuItem("&Edit", new MenuItem[] { CopyMenuItem, DORVIZAPasteMenuItem, SaveAsMenuItem }));
			MenuItems.Add(DORVIZAFavouritesMenuItem);
			MenuItems.Add(DORVIZARecentPagesMenuItem);
			MenuItems.Add(new MenuItem("&Tools", new MenuItem[] { ManageMethodologiesMenuItem, MethodologyIndexMenuItem, SettingsMenuItem }));
			MenuItems.Add(new MenuItem("&Help", new MenuItem[] { DORVIZAIntroductionPageMenuItem, AboutMenuItem }));
		}
	}
}
