// Plain stand-in for Microsoft Word's interop types (a host program that can't be had here):
// only the members Utilities.cs calls. Word starts and opens a document; saving it as HTML
// writes a plain HTML page that names the document, and saving in another format copies it.
// Utilities.IsMSWordInstalled reads the registry, which has no Word here, so the editor keeps
// its no-Word paths.
using System.IO;
using System.Net;

namespace Microsoft.Office.Interop.Word
{
	public enum WdSaveFormat
	{
		wdFormatDocument = 0,
		wdFormatHTML = 8,
		wdFormatWebArchive = 9
	}

	public interface _Document
	{
		void SaveAs2000(ref object fileName, ref object fileFormat, ref object lockComments, ref object password,
			ref object addToRecentFiles, ref object writePassword, ref object readOnlyRecommended,
			ref object embedTrueTypeFonts, ref object saveNativePictureFormat, ref object saveFormsData,
			ref object saveAsAOCELetter);
		void Close(ref object saveChanges, ref object originalFormat, ref object routeDocument);
	}

	public interface Document : _Document
	{
	}

	public interface Documents
	{
		Document Open2000(ref object fileName, ref object confirmConversions, ref object readOnly,
			ref object addToRecentFiles, ref object passwordDocument, ref object passwordTemplate,
			ref object revert, ref object writePasswordDocument, ref object writePasswordTemplate,
			ref object format, ref object encoding, ref object visible);
	}

	public class ApplicationClass
	{
		public string Version { get { return null; } }
		public Documents Documents { get { return new OpenDocuments(); } }
		public void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument) { }

		private class OpenDocuments : Documents
		{
			public Document Open2000(ref object fileName, ref object confirmConversions, ref object readOnly,
				ref object addToRecentFiles, ref object passwordDocument, ref object passwordTemplate,
				ref object revert, ref object writePasswordDocument, ref object writePasswordTemplate,
				ref object format, ref object encoding, ref object visible)
			{
				if (!File.Exists((string)fileName))
					throw new FileNotFoundException("Word could not open the document.", (string)fileName);
				return new OpenDocument((string)fileName);
			}
		}

		private class OpenDocument : Document
		{
			private readonly string _path;

			public OpenDocument(string path)
			{
				_path = path;
			}

			public void SaveAs2000(ref object fileName, ref object fileFormat, ref object lockComments, ref object password,
				ref object addToRecentFiles, ref object writePassword, ref object readOnlyRecommended,
				ref object embedTrueTypeFonts, ref object saveNativePictureFormat, ref object saveFormsData,
				ref object saveAsAOCELetter)
			{
				string name = WebUtility.HtmlEncode(Path.GetFileName(_path));
				if ((WdSaveFormat)fileFormat == WdSaveFormat.wdFormatHTML)
					File.WriteAllText((string)fileName, "<html><head><title>" + name + "</title></head><body><p>" + name + "</p></body></html>");
				else
					File.Copy(_path, (string)fileName, true);
			}

			public void Close(ref object saveChanges, ref object originalFormat, ref object routeDocument) { }
		}
	}
}
