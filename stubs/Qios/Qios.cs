// Small working replacement for the Qios DevSuite menu components (a library that can't be had
// here), on Windows Forms menus: only the members the program calls. A QMenuItem is a real
// MenuItem, so it shows in a MainMenu or ContextMenu, and a click raises MenuItemActivated.
using System;
using System.Collections;
using System.Windows.Forms;

namespace Qios.DevSuite.Components
{
	public delegate void QMenuEventHandler(object sender, QMenuEventArgs e);

	public class QMenuEventArgs : EventArgs
	{
		private readonly QMenuItem _menuItem;

		public QMenuEventArgs(QMenuItem menuItem)
		{
			_menuItem = menuItem;
		}

		public QMenuItem MenuItem
		{
			get { return _menuItem; }
		}
	}

	public class QMenuItem : MenuItem
	{
		private readonly QMenuItemCollection _items;

		public QMenuItem()
		{
			_items = new QMenuItemCollection(this);
		}

		public event QMenuEventHandler MenuItemActivated;

		public string Title
		{
			get { return Text; }
			set { Text = value; }
		}

		public new QMenuItemCollection MenuItems
		{
			get { return _items; }
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (MenuItemActivated != null)
				MenuItemActivated(this, new QMenuEventArgs(this));
		}
	}

	/// <summary>
	/// The child items of a QMenuItem, kept in the underlying Windows Forms menu.
	/// </summary>
	public class QMenuItemCollection : IEnumerable
	{
		private readonly Menu _owner;

		internal QMenuItemCollection(Menu owner)
		{
			_owner = owner;
		}

		public int Count
		{
			get { return _owner.MenuItems.Count; }
		}

		public QMenuItem this[int index]
		{
			get { return (QMenuItem)_owner.MenuItems[index]; }
		}

		public void Insert(int index, QMenuItem item)
		{
			_owner.MenuItems.Add(index, item);
		}

		public void Remove(QMenuItem item)
		{
			_owner.MenuItems.Remove(item);
		}

		public void RemoveAt(int index)
		{
			_owner.MenuItems.RemoveAt(index);
		}

		public IEnumerator GetEnumerator()
		{
			return _owner.MenuItems.GetEnumerator();
		}
	}
}
