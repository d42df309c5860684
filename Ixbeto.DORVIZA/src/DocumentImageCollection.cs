using System.Collections;


namespace Ixbeto.DORVIZA
{
	/// <summary>
	/// DocumentImageCollection holds a colleciton of DocumentImages found in the body of the document.
	/// </summary>
	public class DocumentImageCollection : System.Collections.CollectionBase
	{
		public void Add(DocumentImage image)
		{
			this.InnerList.Add(image);
		}

		/// <summary>
		/// An index outside the list throws ArgumentOutOfRangeException from the underlying
		/// ArrayList.
		/// </summary>
		public DocumentImage this[int index]
		{
			get {  return (DocumentImage) this.InnerList[index]; }
			set { this.InnerList[index] = value; }
		}
		
	}

}
