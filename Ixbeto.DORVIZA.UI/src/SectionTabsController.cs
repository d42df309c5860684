/*
 * Keeps one shared tab strip in step with the application settings, and defines a menu item that
 * carries document and methodology details, plus a typed list of such items. Init must run first,
 * because it stores the tab strip in a static field that every other controller method reads. Init
 * picks the home tab and the extra tabs from the TabSaveType setting, or rebuilds the tabs from
 * the saved TabDisplay string. SaveCurrentTabs and DoCloseDownTasks then either let the tab strip
 * save its tabs or clear TabDisplay, which decides what the next Init restores.
 */
using System.Collections;
using System.Web;
using System.Windows.Forms;
using Ixbeto.DORVIZA.Config;

namespace Ixbeto.DORVIZA.UI
{
    /// <summary>
    /// Used to maintain the section tabs for the application.
    /// </summary>
    public class SectionTabsController
    {
        /// <summary>
        /// Assigned only in Init; until then it is null, so calling any other static member first
        /// throws a NullReferenceException.
        /// </summary>
        static SectionTabs _secTabs;

        /// <summary>
        /// Looks for a document in the current methodology, then defaults to the default methodology
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static DocumentBase getDocument(string name)
        {
            // The user's current methodology is searched first.
            DocumentBase specifiedDocument = DocumentController.GetDocumentByMethodology(name, Ixbeto.DORVIZA.Config.Settings.MyDORVIZA_MethodologyID,true);

            // If neither methodology has the name, null is returned and the caller receives it
            // unchanged.
            if (specifiedDocument == null)
            {
                //look at the default methodology
                specifiedDocument = DocumentController.GetDocumentByMethodology(name, Ixbeto.DORVIZA.Config.Settings.DefaultMethodologyID,true);
            }
            return specifiedDocument;
        }

        /// <summary>
        /// Gets the docuemnt id of the currently selected tab
        /// </summary>
        /// <returns></returns>
        public static int GetCurrentDocumentID()
        {
            return _secTabs.GetCurrentDocumentID();
        }

        /// <summary>
        /// Sets up the displayed section tabs
        /// </summary>
        /// <param name="tabs"></param>
        public static void Init(SectionTabs tabs)
        {
            _secTabs = tabs;

            string saveTabType = Ixbeto.DORVIZA.Config.Settings.TabSaveType;

            DocumentBase doc = null;

            // Only STANDARD and MINIMUM set a home tab; other save types rely on the restored
            // TabDisplay for the first tab.
            if (saveTabType == "STANDARD" || saveTabType == "MINIMUM")
            {
                // The configured home document is used if it exists; otherwise the Welcome page is
                // looked up, falling back to the default methodology.
                if (DocumentController.DocumentExists(Ixbeto.DORVIZA.Config.Settings.HomeDocumentID,true))
                {
                    doc = DocumentController.GetDocument(Ixbeto.DORVIZA.Config.Settings.HomeDocumentID,true);
                }
                else
                {
                    //homedocument selected not specified, default to PMKB Welcome tab 

                    doc = getDocument("Welcome.htm");
                }

                if (doc != null)
                {
                    // Writing the resolved id back means that, after the Welcome fallback,
                    // HomeDocumentID holds the Welcome page's id for later reads.
                    Ixbeto.DORVIZA.Config.Settings.HomeDocumentID = doc.ID;
                    _secTabs.UpdateCurrentTab(doc.ID, doc.Name);
                }
            }

            // STANDARD adds fixed tabs after the home tab, chosen by edition: Free adds two, Pro
            // adds three, and any other edition adds four.
            if (saveTabType == "STANDARD")
            {
                switch (Ixbeto.DORVIZA.Config.Settings.ProductEdition)
                {
                    case ProductEdition.Free:
                        doc = DocumentController.GetDocument("Project Lifecycle.htm",true);
                        _secTabs.AddTab(doc);

                        doc = DocumentController.GetDocument("Roadmap.htm", true);
                        _secTabs.AddTab(doc);

                        break;

                    case ProductEdition.Pro:
                        doc = DocumentController.GetDocument("Project Lifecycle.htm", true);
                        _secTabs.AddTab(doc);

                        doc = DocumentController.GetDocument("Templates.htm", true);
                        _secTabs.AddTab(doc);

                        doc = DocumentController.GetDocument("Roadmap.htm", true);
                        _secTabs.AddTab(doc);

                        break;

                    default:

                        // Only this branch goes through getDocument, so only these tabs fall back
                        // to the default methodology when the current one lacks the page.
                        DocumentBase specifiedDocument = getDocument("Project Lifecycle.htm");
                        _secTabs.AddTab(specifiedDocument);

                        specifiedDocument = getDocument("Templates.htm");
                        _secTabs.AddTab(specifiedDocument);

                        specifiedDocument = getDocument("Examples.htm");
                        _secTabs.AddTab(specifiedDocument);

                        specifiedDocument = getDocument("Roadmap.htm");
                        _secTabs.AddTab(specifiedDocument);

                        break;
                }

            }
            else if (Ixbeto.DORVIZA.Config.Settings.TabDisplay != "")
            {
                //put the tabs into an array
                string[] strArr = Utilities.SplitByString(Ixbeto.DORVIZA.Config.Settings.TabDisplay, "~~||");

                // TabDisplay holds records split by "~~||", each record being "caption~|docID".
                // For "Home~|5~~||Roadmap~|9", the first record replaces the current tab with id 5
                // and caption Home, and the second is added unfocused as id 9.
                int tabIndex = 1;

                foreach (string s in strArr)
                {
                    // Empty pieces are skipped and do not advance tabIndex, so the first non-empty
                    // record always becomes the current tab.
                    if (s != null && s != "")
                    {
                        //item 0 contains caption, item 1 contains the doc id
                        string[] values = Utilities.SplitByString(s, "~|");
                        if (tabIndex == 1)
                        {
                            // A non-numeric id makes int.Parse throw a FormatException.
                            _secTabs.UpdateCurrentTab(int.Parse(values[1]), values[0]);
                        }
                        else
                        {
                            _secTabs.AddTab(values[0], int.Parse(values[1]),false);
                        }
                        tabIndex++;
                    }
                }
            }

            //set focus to the first tab
            _secTabs.FocusFirstTab();
        }

        public static bool IsBlankTabDisplayed()
        {
            return _secTabs.IsBlankTabDisplayed;
        }

        public static void RenameTab(int documentID, string newDocumentName)
        {
            _secTabs.RenameTab(documentID, newDocumentName);
        }

        public static void SaveCurrentTabs()
        {
            // On an explicit save, STATIC and LATEST keep the current tabs. Every other type
            // clears TabDisplay, so the next Init restores nothing from it.
            if (Ixbeto.DORVIZA.Config.Settings.TabSaveType == "STATIC" || Ixbeto.DORVIZA.Config.Settings.TabSaveType == "LATEST")
            {
                _secTabs.SaveCurrentTabs();
            }
            else
            {
                Ixbeto.DORVIZA.Config.Settings.TabDisplay = "";
            }
        }

        public static void DoCloseDownTasks()
        {
            // At close-down only LATEST saves again. STATIC leaves whatever its last explicit save
            // stored, and other types clear TabDisplay.
            if (Ixbeto.DORVIZA.Config.Settings.TabSaveType == "LATEST")
            {
                _secTabs.SaveCurrentTabs();
            }
            else if (Ixbeto.DORVIZA.Config.Settings.TabSaveType != "STATIC")
            {
                Ixbeto.DORVIZA.Config.Settings.TabDisplay = "";
            }
        }

        public static void AddTab(string caption, int docID,bool focusNewTab)
        {
            // The focus flag is passed to the tab strip, and the returned index is also focused
            // explicitly when the flag is set.
            int newTabIndex = _secTabs.AddTab(caption, docID,focusNewTab);
            if (focusNewTab)
            {
                _secTabs.FocusTab(newTabIndex);
            }
        }

        public static void UpdateCurrentTab(string caption, int docID)
        {
            _secTabs.UpdateCurrentTab(docID, caption);
        }
    }

    /// <summary>
    /// A menu entry tied to one document in one methodology. Its Title is the document name, or the
    /// methodology name when the document name is empty, such as for a methodology-level entry.
    /// </summary>
    public class DORVIZAMenuItemEx : Qios.DevSuite.Components.QMenuItem
    {
        private int _documentID;
        private string _documentName;
        private int _methodologyID;
        private string _methodologyName;
        private bool _isExpanded;
        private ContentType _documentType;

        public DORVIZAMenuItemEx(int docID, int methID, string docName, string methName,ContentType cType)
        {
            _documentID = docID;
            _documentName = docName;
            _methodologyID = methID;
            _methodologyName = methName;
            _documentType = cType;

            this.Title = docName;
            if (docName == "")
            {
                this.Title = methName;
            }
        }

        /// <summary>
        /// Copies every field from the base item, using the same empty-name rule for Title.
        /// </summary>
        public DORVIZAMenuItemEx(Ixbeto.DORVIZA.BaseDORVIZAMenuItem baseItem)
        {
            _documentID = baseItem.DocumentID;
            _documentName = baseItem.DocumentName;
            _methodologyID = baseItem.MethodologyID;
            _methodologyName = baseItem.MethodologyName;
            _documentType = baseItem.DocumentType;

            this.Title = baseItem.DocumentName;
            if (baseItem.DocumentName == "")
            {
                this.Title = baseItem.MethodologyName;
            }
        }

        public string GetDORVIZAMenuItemDetails()
        {
            // Fields are joined with the same "~|" separator the tab records use. Document 5 in
            // methodology 2, named "Plan" and "Core", gives "5~|2~|Plan~|Core".
            return this.DocumentID.ToString() + "~|" + this.MethodologyID.ToString()+"~|"+this.DocumentName+"~|"+this.MethodologyName;
        }

        public override string ToString()
        {
            // Methodology "Core" and document "Plan" give "Core - Plan".
            return _methodologyName + " - " + _documentName;
        }

        #region Properties

        public ContentType DocumentType
        {
            get { return _documentType; }
            set { _documentType = value; }
        }


        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { _isExpanded = value; }
        }


        public string DocumentName
        {
            get { return _documentName; }
            set { _documentName = value; }
        }


        public string MethodologyName
        {
            get { return _methodologyName; }
            set { _methodologyName = value; }
        }


        /// <summary>
        /// Read-only, unlike the other properties, so the document id stays as given at
        /// construction.
        /// </summary>
        public int DocumentID
        {
            get { return _documentID; }      
        }


        public int MethodologyID
        {
            get { return _methodologyID; }
            set { _methodologyID = value; }
        }

        #endregion


    }

    /// <summary>
    /// Add accepts only menu items, and the indexer casts each stored entry back to that type.
    /// </summary>
    public class DORVIZAMenuItemExCollection : System.Collections.CollectionBase
    {
        public void Add(DORVIZAMenuItemEx item)
        {
            this.InnerList.Add(item);
        }

        public DORVIZAMenuItemEx this[int index]
        {
            get { return (DORVIZAMenuItemEx)this.InnerList[index]; }
            set { this.InnerList[index] = value; }
        }



    }
}
