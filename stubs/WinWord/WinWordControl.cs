// Plain stand-in for the embedded Microsoft Word editor (a host program that can't be had here),
// with the members ContentManagerEx calls. It shows that Word is not available; what it loads it
// saves back unchanged, and it never reports changes of its own.
using System;
using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI
{
	public class WinWordControl : UserControl
	{
		private byte[] _content;

		public event EventHandler DocumentClosing;
		public event EventHandler DocumentSaving;
		public event EventHandler WordQuitting;
		public event EventHandler WordNotResponding;

		public WinWordControl()
		{
			Controls.Add(new Label { Dock = DockStyle.Fill, Text = "Microsoft Word is not available on this computer." });
		}

		public void CreateNewDocument(Document doc)
		{
			_content = null;
		}

		public void LoadDORVIZADocument(Document doc)
		{
			_content = doc.GetExportContent();
		}

		public bool IsDirty()
		{
			return false;
		}

		public void SaveDORVIZADocument(Document doc, bool isExportable)
		{
			DocumentController.SaveExportContent(doc, _content, doc.ExportedFileExt, isExportable);
		}

		public void CloseControl()
		{
		}
	}
}
