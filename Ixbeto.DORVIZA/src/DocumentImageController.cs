using Ixbeto.DORVIZA;
using System.Security.Permissions;
using Ixbeto.DORVIZA.Config;

namespace Ixbeto.DORVIZA
{
	/// <summary>
	/// Used to handle persistent Image manipulation.
	/// </summary>
	[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
	public class DocumentImageController
	{
		/// <summary>
		/// Returns null when the document has no content or it decodes to an empty string;
		/// otherwise it builds the image list from the HTML and stores it in the same database the
		/// document came from.
		/// </summary>
		public static DocumentImageCollection CreateForDocument(Document doc, string root)
		{
			//Procedure
			//	1)	Get the raw content
			//	2)	Give that to the create method, along with the root (full path to "multimedia" directory,
			//			beginning and ending with '\'
			
			string rawContent = string.Empty;
			if(doc.Content != null)
			{
				rawContent = System.Text.Encoding.UTF8.GetString(doc.Content);
			}

			//If the document content is empty, return null
			if(rawContent == string.Empty)
				return null;

			// root is the full path to the multimedia directory and must begin and end with '\'.
			DocumentImageCollection imgs = DocumentImage.CreateForDocument(doc.ID, doc.MethodologyID, root, rawContent, doc.IsFromUserDB);

			//set the DB based on the isFromUserDB property
			DocumentImage.SetForDocument(doc.ID, imgs, doc.IsFromUserDB);

			return imgs;
		}

		public static DocumentImageCollection ListForDocument(DocumentBase doc)
		{
			return DocumentImage.GetForDocument(doc.ID, doc.IsFromUserDB);
		}

		/// <summary>
		/// Deletes only this document's image records; removeUnusedImages additionally sweeps
		/// images no longer used by any document in that database.
		/// </summary>
		public static void DeleteForDocument(DocumentBase doc, bool removeUnusedImages)
		{
			//Delete the records
			DocumentImage.DeleteForDocument(doc.ID, doc.IsFromUserDB);
			
			if(removeUnusedImages)
			{
				//And see if any images may have been removed
				DocumentImage.DeleteUnusedImages(doc.IsFromUserDB);
			}
		}

		/// <summary>
		/// The whole document is passed through, not just its ID and database flag as in the other
		/// methods.
		/// </summary>
		public static string[] ListNamesForDocument(DocumentBase doc)
		{
			return DocumentImage.ListNamesForDocument(doc);
		}

		public static DocumentImageCollection ListAll(bool userDB)
		{
			return DocumentImage.ListAll(userDB);
		}
	}
}
