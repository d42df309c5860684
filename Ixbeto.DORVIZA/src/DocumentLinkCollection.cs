/*
 * Typed list of DocumentLink items, stored in CollectionBase's untyped InnerList and cast back on
 * read.
 */
using System.Collections;


namespace Ixbeto.DORVIZA
{
	public class DocumentLinkCollection:System.Collections.CollectionBase
	{
		public void Add(DocumentLink link)
		{
			// Using InnerList skips CollectionBase's OnInsert and OnValidate hooks.
			this.InnerList.Add(link);
		}

		public DocumentLink this[int index]
		{
			get
			{
				return (DocumentLink)this.InnerList[index];
			}
			set
			{
				this.InnerList[index] = value;
			}
		}
	}
}
