/*
 * Orders content nodes by their documents' Sequence, so a sorted tree follows sequence order; a
 * node without a document compares equal to any node.
 */
namespace Ixbeto.DORVIZA.UI
{
	using System;
	using System.Collections;

	/// <summary>
	/// This comparer allow tree nodes to be sorted
	/// </summary>
	public class ContentNodeComparer : IComparer
	{
		public ContentNodeComparer()
		{
		}

		#region IComparer Members

		int IComparer.Compare(Object x, Object y)
		{
			ContentNode first = (ContentNode)x;
			ContentNode second = (ContentNode)y;

			if (first == null && second == null)
				return 0;

			if (first.NodeContent == null || second.NodeContent == null)
				return 0;

			if (first == null && second != null)
				return -1;

			if (first != null && second == null)
				return 1;

			// For example, sequences 3 and 7 give a negative result, placing the first node
			// earlier.
			return first.NodeContent.Sequence.CompareTo(second.NodeContent.Sequence);
		}

		#endregion
	}
}
