/*
 * Keeps an ordered list of page tabs, each a button with a caption and document ID, and the index
 * of the focused tab, which is -1 only while the list is empty. Tabs are laid out in rows as wide
 * as the control allows and re-laid on add, focus, close and resize. Clicks and the buttons'
 * context commands move the focus or remove tabs. FocusTab raises TabSelected, and every close
 * asks SectionTabsController to persist the tabs. Closing all tabs makes a blank one.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Ixbeto.DORVIZA.Config;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// The row of page tabs. One tab has the focus and shows the current page; a tab on no page
	/// is blank, with document ID -999. There is always at least one tab.
	/// </summary>
	public class SectionTabs : UserControl
	{
		private const int BLANK_DOCUMENT_ID = -999;
		private const int TAB_WIDTH = 140;
		private const int ROW_HEIGHT = 24;
		private ArrayList _tabs = new ArrayList();
		private int _current = -1;

		/// <summary>
		/// Raised when a tab takes the focus, with its document and its index.
		/// </summary>
		public event TabSelectedEventHandler TabSelected;

		public SectionTabs()
		{
			Height = ROW_HEIGHT;
		}

		private class Tab
		{
			public DORVIZATabButton Button;
			public int DocumentID;
			public string Caption;
		}

		public bool IsBlankTabDisplayed
		{
			get { return GetCurrentDocumentID() == BLANK_DOCUMENT_ID; }
		}

		public int GetCurrentDocumentID()
		{
			// With no tabs the current page counts as blank, so IsBlankTabDisplayed is true.
			return _current < 0 ? BLANK_DOCUMENT_ID : ((Tab)_tabs[_current]).DocumentID;
		}

		public void UpdateCurrentTab(int docID, string caption)
		{
			// With no tabs yet, one is made first so there is a tab to update.
			if (_current < 0)
				_current = AddTab(caption, docID, false);
			Tab tab = (Tab)_tabs[_current];
			tab.DocumentID = docID;
			tab.Caption = caption;
			tab.Button.Caption = caption;
		}

		public void AddTab(DocumentBase doc)
		{
			if (doc != null)
				AddTab(doc.Name, doc.ID, false);
		}

		/// <summary>
		/// Adds a tab at the end; SectionTabsController.AddTab focuses it when asked.
		/// </summary>
		public int AddTab(string caption, int docID, bool focusNewTab)
		{
			Tab tab = new Tab();
			tab.DocumentID = docID;
			tab.Caption = caption;
			tab.Button = new DORVIZATabButton(true);
			tab.Button.Caption = caption;
			tab.Button.IsContextMenuVisible = true;
			tab.Button.Size = new Size(TAB_WIDTH, ROW_HEIGHT);
			tab.Button.Click += new EventHandler(tab_Click);
			tab.Button.CloseTab += new EventHandler(tab_CloseTab);
			tab.Button.CloseAllTabs += new EventHandler(tab_CloseAllTabs);
			tab.Button.CloseOtherTabs += new EventHandler(tab_CloseOtherTabs);
			tab.Button.AddTabToFavourites += new EventHandler(tab_AddTabToFavourites);
			tab.Button.AddAllTabsToFavourites += new EventHandler(tab_AddAllTabsToFavourites);
			_tabs.Add(tab);
			Controls.Add(tab.Button);
			layoutTabs();
			// Only the first tab added to an empty list becomes current; later tabs leave the
			// focus where it was.
			if (_current < 0)
				_current = 0;
			return _tabs.Count - 1;
		}

		public void FocusFirstTab()
		{
			FocusTab(0);
		}

		public void FocusTab(int index)
		{
			// Focusing with no tabs creates the blank tab, so one tab always remains.
			if (_tabs.Count == 0)
				UpdateCurrentTab(BLANK_DOCUMENT_ID, "Blank");
			// The index is clamped, e.g. FocusTab(5) with 3 tabs focuses index 2, and FocusTab(-1)
			// focuses 0.
			_current = Math.Max(0, Math.Min(index, _tabs.Count - 1));
			layoutTabs();
			if (TabSelected != null)
				TabSelected(new TabSelectedEventArgs(GetCurrentDocumentID(), _current));
		}

		public void RenameTab(int documentID, string newName)
		{
			foreach (Tab tab in _tabs)
			{
				if (tab.DocumentID == documentID)
				{
					tab.Caption = newName;
					tab.Button.Caption = newName;
				}
			}
		}

		/// <summary>
		/// Keeps the tabs in Settings.TabDisplay as "caption~|docID" entries joined by "~~||";
		/// blank tabs are not kept.
		/// </summary>
		public void SaveCurrentTabs()
		{
			StringBuilder sb = new StringBuilder();
			foreach (Tab tab in _tabs)
			{
				if (tab.DocumentID == BLANK_DOCUMENT_ID)
					continue;
				// A divider goes only between kept entries, so a skipped blank tab leaves no empty
				// entry.
				if (sb.Length > 0)
					sb.Append(Utilities.EntryDivider);
				sb.Append(tab.Caption).Append(Utilities.FieldDivider).Append(tab.DocumentID);
			}
			Settings.TabDisplay = sb.ToString();
		}

		// Tabs that do not fit the width go on to further rows.
		private void layoutTabs()
		{
			// Example: width 450 gives 3 tabs per row, so 7 tabs take 3 rows and a height of 72. A
			// control narrower than one tab still places one per row.
			int perRow = Math.Max(1, Width / TAB_WIDTH);
			Height = ROW_HEIGHT * Math.Max(1, (_tabs.Count + perRow - 1) / perRow);
			for (int i = 0; i < _tabs.Count; i++)
			{
				Tab tab = (Tab)_tabs[i];
				tab.Button.Location = new Point((i % perRow) * TAB_WIDTH, (i / perRow) * ROW_HEIGHT);
				tab.Button.HasFocus = (i == _current);
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			layoutTabs();
		}

		private int indexOf(object button)
		{
			for (int i = 0; i < _tabs.Count; i++)
			{
				if (((Tab)_tabs[i]).Button == button)
					return i;
			}
			return -1;
		}

		private void removeTab(int index)
		{
			Tab tab = (Tab)_tabs[index];
			_tabs.RemoveAt(index);
			Controls.Remove(tab.Button);
			tab.Button.Dispose();
			// Keeps _current on the same tab when an earlier one is removed and in range when the
			// last one goes. For example, current 3 with tab 1 removed gives 2. Removing the
			// current tab leaves the index on the tab that followed it.
			if (_current >= _tabs.Count || _current > index)
				_current--;
		}

		private void tab_Click(object sender, EventArgs e)
		{
			FocusTab(indexOf(sender));
		}

		private void tab_CloseTab(object sender, EventArgs e)
		{
			int index = indexOf(sender);
			bool wasCurrent = (index == _current);
			removeTab(index);
			// Closing the focused tab or the last tab refocuses, which raises TabSelected and
			// makes a blank tab when none remain. Closing another tab only re-lays the row.
			if (wasCurrent || _tabs.Count == 0)
				FocusTab(_current);
			else
				layoutTabs();
			SectionTabsController.SaveCurrentTabs();
		}

		private void tab_CloseAllTabs(object sender, EventArgs e)
		{
			while (_tabs.Count > 0)
				removeTab(0);
			FocusTab(0);
			SectionTabsController.SaveCurrentTabs();
		}

		private void tab_CloseOtherTabs(object sender, EventArgs e)
		{
			// Walks backwards so removals do not shift the indexes still to visit; afterwards only
			// the clicked tab remains and FocusTab(0) selects it.
			for (int i = _tabs.Count - 1; i >= 0; i--)
			{
				if (((Tab)_tabs[i]).Button != sender)
					removeTab(i);
			}
			FocusTab(0);
			SectionTabsController.SaveCurrentTabs();
		}

		private void tab_AddTabToFavourites(object sender, EventArgs e)
		{
			addToFavourites((Tab)_tabs[indexOf(sender)]);
		}

		private void tab_AddAllTabsToFavourites(object sender, EventArgs e)
		{
			foreach (Tab tab in _tabs)
				addToFavourites(tab);
		}

		private void addToFavourites(Tab tab)
		{
			if (tab.DocumentID != BLANK_DOCUMENT_ID && DocumentController.DocumentExists(tab.DocumentID, true))
				MenuControllerEx.CreateFavouritesMenuItem(tab.DocumentID);
		}
	}
}
