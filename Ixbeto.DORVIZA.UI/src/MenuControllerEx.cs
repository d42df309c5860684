using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixbeto.DORVIZA.Config;
using Qios.DevSuite.Components;
using System.Text;

namespace Ixbeto.DORVIZA.UI
{
    /// <summary>
    /// This class is responsible for displaying the sub menu items in
    /// the main 'Favourites' and 'Recent Pages' menu items. It also
    /// has control over the highlighting of the 'Copy' and 'Paste'
    /// menu items.
    /// </summary>
    public class MenuControllerEx
    {

        /// <summary>
        /// -1 is the "nothing copied" sentinel. It is set before any caller can ask
        /// HasCopiedDocument, so the Paste state starts out empty.
        /// </summary>
        static MenuControllerEx()
        {
            _copiedDocumentID = -1;
        }
        #region PublicMethods

        public static void HideIntroductionMenuItem()
        {
            _mainDORVIZAMenu.DORVIZAIntroductionPageMenuItem.Visible = false;
        }

        /// <summary>
        /// Keeps the Paste menu item in step with the stored ID: -1 disables it and any other value
        /// enables it. Init must have run first, because this dereferences the main menu.
        /// </summary>
        public static void SetCopiedDocumentID(int ID)
        {
            _copiedDocumentID = ID;
            if (ID == -1)
            {
                _mainDORVIZAMenu.DORVIZAPasteMenuItem.Enabled = false;
            }
            else
            {
                _mainDORVIZAMenu.DORVIZAPasteMenuItem.Enabled = true;
            }
        }

        public static void TogglePrintAndPageSetup(bool _enabled)
        {
            _mainDORVIZAMenu.DORVIZAPageSetupMenuItem.Enabled = _enabled;
            _mainDORVIZAMenu.MPMMMPrintMenuItem.Enabled = _enabled;
        }

        public static int GetCopiedDocumentID()
        {
            return _copiedDocumentID;
        }

        public static bool HasCopiedDocument()
        {
            return _copiedDocumentID != -1;
        }


        /// <summary>
        /// Call this in the 'Load' method of the 
        /// derived form, passing in the '(menu)
        /// DorvizaMainMenu' object. It will take control over
        /// the '(menu) DORVIZAFavouritesMenuItem' and '(menu)
        /// DORVIZARecentPagesMenuItem'.
        /// </summary>
        /// <param name="mainForm">The derived MainWindow form which contains
        /// the '(menu) DORVIZAFavouritesMenuItem' and '(menu)
        /// DORVIZARecentPagesMenuItem'.</param>
        /// <param name="clickEvent">The method in the derived MainWindow
        /// form which handles the clicking of the '(menu) DORVIZAFavouritesMenuItem'
        /// subitems.</param>
        public static void Init(System.Windows.Forms.Form mainForm, QMenuEventHandler clickEvent, DORVIZAMainMenuEx mainMenu)
        {
            // All public members rely on these fields. The menus are built only after
            // _menuClickEvent is stored, so every created item gets the click handler attached.
            _owningForm = mainForm;
            _mainDORVIZAMenu = mainMenu;
            _menuClickEvent = clickEvent;
            SetUpFavouritesMenu();

            SetUpRecentPagesMenu();
        }

        /// <summary>
        /// Renames the page in both menus, then rebuilds both titles. Recent-page titles carry a
        /// position number and favourite titles do not. Only favourites are saved here; recent
        /// pages are saved by DoCloseDownTasks or SaveRecentPages.
        /// </summary>
        public static void RenamePage(int documentID, string newName)
        {
            resetDocumentNameForMenu(_mainDORVIZAMenu.DORVIZAFavouritesMenuItem, documentID, newName);
            resetDocumentNameForMenu(_mainDORVIZAMenu.DORVIZARecentPagesMenuItem, documentID, newName);
            renumberRecentPagesList();
            refreshFavouriteMenuItems();
            SaveFavourites();
        }

        /// <summary>
        /// This method checks the document associated with the
        /// source methodology to see if it has been moved into
        /// a different methodology. If so, it updates the 'Methodology ID',
        /// the document name and the methodology name.
        /// </summary>
        public static void RepopulateMenus(Methodology sourceMethodology, Methodology destinationMethodology)
        {
            repopulateMenu(_mainDORVIZAMenu.DORVIZAFavouritesMenuItem, sourceMethodology, destinationMethodology);
            repopulateMenu(_mainDORVIZAMenu.DORVIZARecentPagesMenuItem, sourceMethodology, destinationMethodology);
            refreshFavouriteMenuItems();
        }

        /// <summary>
        /// Recreate the given (menu) menu.
        /// </summary>
        /// <param name="menu">The menu to repopulate.</param>
        /// <param name="sourceMethodology">The source methodology to look for.</param>
        /// <param name="destinationMethodology">The destination methodology to look for.</param>
        private static void repopulateMenu(QMenuItem menu, Methodology sourceMethodology, Methodology destinationMethodology)
        {
            foreach (QMenuItem item in menu.MenuItems)
            {
                if (item is DORVIZAMenuItemEx)
                {
                    DORVIZAMenuItemEx menuItem = (DORVIZAMenuItemEx)item;

                    // Only items from the source methodology whose document still exists are
                    // looked at. A document that has gone would make GetDocument fail below.
                    if ((menuItem.MethodologyID == sourceMethodology.ID) && DocumentController.DocumentExists(menuItem.DocumentID, true))
                    {
                        Document document = DocumentController.GetDocument(menuItem.DocumentID);

                        // An unchanged MethodologyID means the document was not moved, so the item
                        // keeps its names.
                        if (document.MethodologyID != menuItem.MethodologyID)
                        {
                            menuItem.MethodologyID = document.MethodologyID;
                            // Update menu name.
                            menuItem.DocumentName = document.Name;
                            menuItem.MethodologyName = destinationMethodology.Name;
                        }
                    }
                }
            }
        }
        private static void resetMethodologyNameForMenu(QMenuItem menu, int methodologyID, string methodologyName)
        {
            foreach (QMenuItem item in menu.MenuItems)
            {
                if (item is DORVIZAMenuItemEx)
                {
                    DORVIZAMenuItemEx menuItem = (DORVIZAMenuItemEx)item;

                    if (menuItem.MethodologyID == methodologyID)
                        menuItem.MethodologyName = methodologyName;
                }
            }
        }

        private static void resetDocumentNameForMenu(QMenuItem menu, int documentID, string newName)
        {
            foreach (QMenuItem item in menu.MenuItems)
            {
                //if the menu has children, recursively reset the name
                if (item.MenuItems.Count > 0)
                    resetDocumentNameForMenu(item, documentID, newName);

                if (item is DORVIZAMenuItemEx)
                {
                    DORVIZAMenuItemEx menuItem = (DORVIZAMenuItemEx)item;

                    if (menuItem.DocumentID == documentID)
                    {
                        menuItem.DocumentName = newName;
                    }
                }
            }
        }

        /// <summary>
        /// This method is called when a document is deleted. It finds a matching
        /// document id in the menu items and removes the item.
        /// </summary>
        public static void RemoveDocumentFromFavourites(int docID)
        {
            RemoveDocumentFromMenu(_mainDORVIZAMenu.DORVIZAFavouritesMenuItem, docID);
            SaveFavourites();
        }
        public static void CreateRecentPagesMenuItem(int docID, int methID, string docName, string methName)
        {
            DORVIZAMenuItemEx newItem = new DORVIZAMenuItemEx(docID, methID, docName, methName, ContentType.doc);
            newItem.MenuItemActivated += _menuClickEvent;
            // A single "&" in a menu title marks a mnemonic, so it is doubled to show a literal
            // ampersand. For example, "R&D" becomes "R&&D". Only the methodology name is escaped
            // here. The "1." prefix is temporary, because renumberRecentPagesList rewrites every
            // title.
            newItem.Title = "1. " + methName.Replace("&", "&&") + " - " + docName;
            // Newest entries go at index 0. When the list then exceeds Settings.HistoryPageCount,
            // the oldest (last) entry is dropped. With a limit of 5 and 5 entries, a 6th insert
            // removes the item that was at position 5.
            _mainDORVIZAMenu.DORVIZARecentPagesMenuItem.MenuItems.Insert(0, newItem);
            // remove last menu item if limit reached
            if(_mainDORVIZAMenu.DORVIZARecentPagesMenuItem.MenuItems.Count > Settings.HistoryPageCount) 
                _mainDORVIZAMenu.DORVIZARecentPagesMenuItem.MenuItems.RemoveAt(_mainDORVIZAMenu.DORVIZARecentPagesMenuItem.MenuItems.Count - 1);
            renumberRecentPagesList();
        }
        public static void RemoveDocumentFromRecentPages(int docID)
        {
            RemoveDocumentFromMenu(_mainDORVIZAMenu.DORVIZARecentPagesMenuItem, docID);
            renumberRecentPagesList();
        }
        // trim recent pages entries if necessary
        public static void TrimRecentPagesMenu()
        {
            while(_mainDORVIZAMenu.DORVIZARecentPagesMenuItem.MenuItems.Count > Settings.HistoryPageCount)
                _mainDORVIZAMenu.DORVIZARecentPagesMenuItem.MenuItems.RemoveAt(_mainDORVIZAMenu.DORVIZARecentPagesMenuItem.MenuItems.Count - 1);
        }
        private static void refreshFavouriteMenuItems()
        {
            int count = 1;
            foreach (QMenuItem item in _mainDORVIZAMenu.DORVIZAFavouritesMenuItem.MenuItems)
            {
                if (item is DORVIZAMenuItemEx)
                {
                    DORVIZAMenuItemEx menuItem = (DORVIZAMenuItemEx)item;
                    // Favourite titles have no number prefix: "Methodology - Document".
                    item.Title = menuItem.MethodologyName.Replace("&", "&&") + " - " + menuItem.DocumentName;
                    count++;
                }
            }
        }
        private static void renumberRecentPagesList()
        {
            int count = 1;
            // Titles are numbered from 1 in menu order, for example "1. Meth - Doc", "2. ...".
            // This foreach casts every child to DORVIZAMenuItemEx.
            foreach (DORVIZAMenuItemEx item in _mainDORVIZAMenu.DORVIZARecentPagesMenuItem.MenuItems)
            {
                item.Title = count + ". " + item.MethodologyName.Replace("&", "&&") + " - " + item.DocumentName;
                count++;
            }
        }

        public static void CreateFavouritesMenuItem(int docID)
        {
            Document doc = DocumentController.GetDocument(docID, true);
            // A document that cannot be found adds no favourite, and nothing is saved.
            if (doc != null)
            {
                Methodology meth = MethodologyController.GetMethodology(doc.MethodologyID, true);
                CreateFavouritesMenuItem(docID, doc.MethodologyID, doc.Name, meth.Name);
            }
        }

        public static void CreateFavouritesMenuItem(int docID, int methID, string docName, string methName)
        {
            DORVIZAMenuItemEx newItem = new DORVIZAMenuItemEx(docID, methID, docName, methName, ContentType.doc);
            newItem.Title = methName.Replace("&", "&&") + " - " + docName;
            newItem.MenuItemActivated += _menuClickEvent;
            // Inserting at Count appends, so favourites keep the order in which they were added.
            // Each addition is saved at once.
            _mainDORVIZAMenu.DORVIZAFavouritesMenuItem.MenuItems.Insert(_mainDORVIZAMenu.DORVIZAFavouritesMenuItem.MenuItems.Count, newItem);
            SaveFavourites();
        }

        /// <summary>
        /// Reads the saved favourites into a detached collection without touching the menu. The
        /// format matches SetUpFavouritesMenu: records are separated by "~~||", and the fields
        /// inside a record are separated by "~|". Fields are documentID, methodologyID,
        /// methodologyName, documentName. A record with a non-numeric ID or fewer than four fields
        /// makes int.Parse or the indexing throw.
        /// </summary>
        public static DORVIZAMenuItemExCollection GetFavourites()
        {
            DORVIZAMenuItemExCollection menuItems = new DORVIZAMenuItemExCollection();
            if (DORVIZA.Config.Settings.UserFavourites != "")
            {
                string[] _favourites = Utilities.SplitByString(DORVIZA.Config.Settings.UserFavourites, "~~||");

                //menu item is in format 'doc/meth/methName/docName~'
                foreach (string menuItem in _favourites)
                {
                    // The saved string ends with "~~||", so the split yields an empty last record;
                    // it is skipped here.
                    if ((menuItem != null) && (menuItem != ""))
                    {
                        string[] itemParts = Utilities.SplitByString(menuItem, "~|");

                        DORVIZAMenuItemEx menItem = new DORVIZAMenuItemEx(int.Parse(itemParts[0]), int.Parse(itemParts[1]), itemParts[2], itemParts[3], ContentType.doc);
                        menuItems.Add(menItem);
                    }
                }
            }
            return menuItems;
        }

        /// <summary>
        /// Called by a form when it has created or deleted documents.
        /// Recreates the 'Recent Pages' menu from the
        /// settings XML file.
        /// </summary>
        public static void SetUpRecentPagesMenu()
        {
            // Removes items from the end backwards so that RemoveAt does not shift indexes that
            // are still to be visited. Only DORVIZAMenuItemEx entries go; separators and any fixed
            // items stay.
            for (int i = _mainDORVIZAMenu.DORVIZARecentPagesMenuItem.MenuItems.Count - 1; i >= 0; i--)
            {
                QMenuItem theItem = _mainDORVIZAMenu.DORVIZARecentPagesMenuItem.MenuItems[i];
                if (theItem is DORVIZAMenuItemEx)
                    _mainDORVIZAMenu.DORVIZARecentPagesMenuItem.MenuItems.RemoveAt(i);
            }
            if (DORVIZA.Config.Settings.UserRecentPages != "")
            {
                string[] _recentPages = Utilities.SplitByString(DORVIZA.Config.Settings.UserRecentPages, "~~||");

                //menu item is in format 'doc/meth/methName/docName~'
                // The list is saved newest first and every insert goes to index 0, so it is
                // replayed from the oldest.
                for (int i = _recentPages.Length - 1; i >= 0; i--)
                {
                    string menuItem = _recentPages[i];
                    if ((menuItem != null) && (menuItem != ""))
                    {
                        string[] itemParts = Utilities.SplitByString(menuItem, "~|");

                        // Each record goes through CreateRecentPagesMenuItem, which trims to
                        // HistoryPageCount and renumbers the titles.
                        CreateRecentPagesMenuItem(int.Parse(itemParts[0]), int.Parse(itemParts[1]), itemParts[2], itemParts[3]);
                    }
                }
            }
        }


        /// <summary>
        /// Called by a form when it has created or deleted documents.
        /// Recreates the 'Favourites' menu from the
        /// settings XML file.
        /// </summary>
        public static void SetUpFavouritesMenu()
        {
            for (int i = _mainDORVIZAMenu.DORVIZAFavouritesMenuItem.MenuItems.Count - 1; i >= 0; i--)
            {
                QMenuItem theItem = _mainDORVIZAMenu.DORVIZAFavouritesMenuItem.MenuItems[i];
                if (theItem is DORVIZAMenuItemEx)
                    _mainDORVIZAMenu.DORVIZAFavouritesMenuItem.MenuItems.RemoveAt(i);
            }
            if (DORVIZA.Config.Settings.UserFavourites != "")
            {
                string[] _favourites = Utilities.SplitByString(DORVIZA.Config.Settings.UserFavourites, "~~||");

                //menu item is in format 'doc/meth/methName/docName~'
                foreach (string menuItem in _favourites)
                {
                    if ((menuItem != null) && (menuItem != ""))
                    {
                        string[] itemParts = Utilities.SplitByString(menuItem, "~|");

                        // Each restored favourite is created through CreateFavouritesMenuItem,
                        // which also calls SaveFavourites once per record.
                        CreateFavouritesMenuItem(int.Parse(itemParts[0]), int.Parse(itemParts[1]), itemParts[2], itemParts[3]);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the 'Favourites' and 'Recent Pages' menus
        /// when the application closes.
        /// </summary>
        public static void DoCloseDownTasks()
        {
            SaveFavourites();
            SaveRecentPages();
        }

        /// <summary>
        /// Saves the 'Recent Pages' menu
        /// to the settings XML file.
        /// </summary>
        public static void SaveRecentPages()
        {

            StringBuilder sb = new StringBuilder();

            foreach (QMenuItem item in _mainDORVIZAMenu.DORVIZARecentPagesMenuItem.MenuItems)
                //if this entry is not a separator
                if (item is DORVIZAMenuItemEx)
                {
                    // Every record, including the last, is followed by "~~||". The readers rely on
                    // that and skip the empty record at the end. The record text comes from
                    // GetDORVIZAMenuItemDetails and must keep the "~|" field layout that the readers
                    // parse.
                    sb.Append(((DORVIZAMenuItemEx)item).GetDORVIZAMenuItemDetails());
                    sb.Append("~~||");
                }

            Settings.UserRecentPages = sb.ToString();
        }
        /// <summary>
        /// Saves the 'Favourites' menu
        /// to the settings XML file.
        /// </summary>
        public static void SaveFavourites()
        {
            StringBuilder sb = new StringBuilder();

            foreach (QMenuItem item in _mainDORVIZAMenu.DORVIZAFavouritesMenuItem.MenuItems)
                //if this entry is not a separator
                if (item is DORVIZAMenuItemEx)
                {
                    sb.Append(((DORVIZAMenuItemEx)item).GetDORVIZAMenuItemDetails());
                    sb.Append("~~||");
                }

            Settings.UserFavourites = sb.ToString();
        }
        /// <summary>
        /// Saves a given list
        /// to the settings XML file.
        /// </summary>
        public static void SaveFavourites(DORVIZAMenuItemExCollection col)
        {
            StringBuilder sb = new StringBuilder();

            foreach (DORVIZAMenuItemEx item in col)
            {
                sb.Append(item.GetDORVIZAMenuItemDetails());
                sb.Append("~~||");
            }


            Settings.UserFavourites = sb.ToString();
        }

        /// <summary>
        /// Called by the deleting of a methodology, this method
        /// removes any documents which are within that methodology
        /// from the menus. It is also called when a citation file is
        /// reloaded.
        /// </summary>
        public static void RemoveMethodologyFromMenus(int methID)
        {
            // Both menus are cleaned before both are saved, so the settings never hold an entry
            // for the removed methodology.
            RemoveMethodologyFromMenu(_mainDORVIZAMenu.DORVIZAFavouritesMenuItem, methID);
            RemoveMethodologyFromMenu(_mainDORVIZAMenu.DORVIZARecentPagesMenuItem, methID);
            SaveFavourites();
            SaveRecentPages();

        }

        public static void RemoveMethodologyFromMenu(QMenuItem mainMenuItem, int methID)
        {
            // Walks backwards because items are removed during the loop. Remove by reference is
            // safe here, because theItem was just read at index i.
            for (int i = mainMenuItem.MenuItems.Count - 1; i >= 0; i--)
            {
                QMenuItem theItem = mainMenuItem.MenuItems[i];

                if (theItem is DORVIZAMenuItemEx)
                {
                    if (theItem.MenuItems.Count > 0)
                        RemoveMethodologyFromMenu(theItem, methID);

                    if (((DORVIZAMenuItemEx)theItem).MethodologyID == methID)
                        mainMenuItem.MenuItems.Remove(theItem);


                }
            }
        }

        public static void RemoveDocumentFromMenu(QMenuItem mainMenuItem, int docID)
        {
            // Walks backwards for the same reason. It recurses into the children of an item before
            // testing the item itself, so a matching parent is removed together with anything
            // still under it.
            for (int i = mainMenuItem.MenuItems.Count - 1; i >= 0; i--)
            {
                QMenuItem theItem = mainMenuItem.MenuItems[i];

                if (theItem is DORVIZAMenuItemEx)
                {
                    if (theItem.MenuItems.Count > 0)
                        RemoveDocumentFromMenu(theItem, docID);

                    if (((DORVIZAMenuItemEx)theItem).DocumentID == docID)
                    {
                        mainMenuItem.MenuItems.Remove(theItem);
                    }
                }
            }
        }

        #endregion PublicMethods

        #region Fields

        private static int _copiedDocumentID;
        private static QMenuEventHandler _menuClickEvent;
        private static System.Windows.Forms.Form _owningForm;

        private static DORVIZAMainMenuEx _mainDORVIZAMenu;

        #endregion Fields
    }
}
