using System;
using System.Collections;

namespace Ixbeto.DORVIZA
{
	/// <summary>
	/// A Collection of IndexTerms... providing easy access to manipulation of the underlying list.
	/// </summary>
	public class IndexTermCollection : CollectionBase 
	{
		public void Add(IndexTerm term)
		{
			this.InnerList.Add(term);
		}

		/// <summary>
		/// Gets or sets the index term.
		/// </summary>
		public IndexTerm this[int index]
		{
			get { return (IndexTerm)this.InnerList[index]; }
			set { this.InnerList[index] = value; }
		}

		/// <summary>
		/// Uses a binary search to locate a match for the requested indexable value within the collection.
		/// </summary>
		/// <param name="obj">IComparable object to search for.</param>
		public int BinarySearch(object obj) 
		{
			// Only meaningful after Sort(); a miss returns a negative number, the bitwise
			// complement of the insertion point.
			return this.InnerList.BinarySearch(obj);
		}

		/// <summary>
		/// Sorts the collection based on the indexable value of the IndexTerm.
		/// </summary>
		public void Sort()
		{
			// Orders by each term's own IComparable comparison, the same one BinarySearch relies
			// on.
			this.InnerList.Sort();
		}
	}
}
