/*
 * A list view row that shows an index term's Term text and keeps the IndexTerm for selection
 * handlers.
 */
using System.Windows.Forms;
using Ixbeto.DORVIZA.Data;

namespace Ixbeto.DORVIZA.UI
{
	public class TermListItem : ListViewItem
	{
		private IndexTerm _indexTerm;

		public TermListItem(IndexTerm term):base(term.Term)
		{
			_indexTerm = term;			
		}

		#region Properties
		public IndexTerm ListTerm
		{
			get{return _indexTerm;}
			set{_indexTerm = value;}
		}
		#endregion
	}
}
