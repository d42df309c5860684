// Plain stand-in for Microsoft Word's interop types (a host program that can't be had here):
// only the members Utilities.cs calls. Word is not installed on this machine, so starting it
// fails as it does there, with "class not registered"; the program then takes its no-Word paths.
using System.Runtime.InteropServices;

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
		public ApplicationClass()
		{
			throw new COMException("Retrieving the COM class factory for Word.Application failed: class not registered.");
		}

		public string Version { get { return null; } }
		public Documents Documents { get { return null; } }
		public void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument) { }
	}
}
