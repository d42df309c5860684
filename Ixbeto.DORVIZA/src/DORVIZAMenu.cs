/*
 * Holds menu entries that pair a document's ID and name with its methodology's ID and name and a
 * content type, plus a typed list that stores them and an empty exception type. Entries are filled
 * once through the constructor, and only DocumentType can change afterwards. The collection's
 * indexer casts the stored object back to BaseDORVIZAMenuItem.
 */
using System;
using Ixbeto.DORVIZA.Config;
using System.Collections;
using Ixbeto.DORVIZA;
using System.Security.Permissions;

namespace Ixbeto.DORVIZA
{
	/// <summary>
	/// Used to handle the creation of DORVIZA menus
	/// </summary>
	[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
	public class BaseDORVIZAMenuItem
	{

		// private members
		private int _documentID;
		private string _documentName;
		private int _methodologyID;
		private string _methodologyName;
		private ContentType _documentType;

		/// <summary>
		/// The arguments come as both IDs first (document, then methodology) and then both names,
		/// which is not the order the fields are declared in.
		/// </summary>
		public BaseDORVIZAMenuItem(int docID, int methID, string docName, string methName, ContentType cType)
		{
			_documentID = docID;
			_documentName = docName;
			_methodologyID = methID;
			_methodologyName = methName;
			_documentType = cType;
		}
		


		public Ixbeto.DORVIZA.ContentType DocumentType
		{
			get
			{
				return _documentType;
			}
			set
			{
				_documentType = value;
			}
		}

		public string DocumentName
		{
			get
			{
				return _documentName;
			}
		}

		public string MethodologyName
		{
			get
			{
				return _methodologyName;
			}
		}

		public int DocumentID
		{
			get
			{
				return _documentID;
			}
		}

		public int MethodologyID
		{
			get
			{
				return _methodologyID;
			}
		}
	}

	/// <summary>
	/// Collection of DORVIZAMenuItems
	/// </summary>
	public class DORVIZAMenuItemCollection : System.Collections.CollectionBase
	{
		public void Add(BaseDORVIZAMenuItem item)
		{
			// Writing to InnerList does not call CollectionBase's OnInsert or OnValidate hooks.
			base.InnerList.Add(item);
		}

		public DORVIZAMenuItemCollection(){}

		public BaseDORVIZAMenuItem this[int index]
		{
			get
			{
				// An index outside 0 to Count - 1 throws ArgumentOutOfRangeException from the
				// underlying ArrayList.
				return (BaseDORVIZAMenuItem)base.InnerList[index];
			}
			set
			{
				base.InnerList[index] = value;
			}
		}
	}

	public class DocumentNotFoundException  : Exception
	{
		public DocumentNotFoundException(){}


	}

}
