using System.Collections;
using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// A list row that shows a page's name and keeps the page itself, with the icons it is drawn
	/// from.
	/// </summary>
	public class ContentListItem : ListViewItem
	{
		private DocumentBase _content;
		private ImageList _imageList;

		public ContentListItem(DocumentBase content) : base(content.Name)
		{
			_content = content;
		}

		public DocumentBase ItemContent
		{
			get { return _content; }
		}

		public new ImageList ImageList
		{
			get { return _imageList; }
			set { _imageList = value; }
		}
	}

	/// <summary>
	/// The rows of a ListPanel; each added row is announced so the panel can draw it.
	/// </summary>
	public class ContentListItemCollection : CollectionBase
	{
		public delegate void ListItemAddedEventHandler(ListItemAddedEventArgs e);

		public event ListItemAddedEventHandler ItemAdded;

		public void Add(ContentListItem item)
		{
			this.InnerList.Add(item);
			if (ItemAdded != null)
				ItemAdded(new ListItemAddedEventArgs(item));
		}
	}
}
