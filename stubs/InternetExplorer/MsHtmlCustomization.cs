// Plain stand-in for the MSHTML host customization interfaces (IDocHostUIHandler and its types)
// and the OLE client site interfaces that ContentViewer implements. The stand-in browser calls
// ShowContextMenu on a right click; the other members are never called here.
using System.Runtime.InteropServices;

namespace MsHtmlCustomization
{
	public struct MSG
	{
		public int hwnd;
		public int message;
		public int wParam;
		public int lParam;
		public int time;
		public POINT pt;
	}

	public struct UUID
	{
		public int Data1;
		public short Data2;
		public short Data3;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public byte[] Data4;
	}

	public struct POINT
	{
		public int x;
		public int y;
	}

	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	[System.Flags]
	public enum DOCHOSTUIFLAG
	{
		DOCHOSTUIFLAG_DIALOG = 0x1,
		DOCHOSTUIFLAG_NO3DBORDER = 0x4
	}

	/// <summary>
	/// The real DOCHOSTUIINFO also has host CSS and namespace string fields, which this stub lacks.
	/// </summary>
	public struct DOCHOSTUIINFO
	{
		public int cbSize;
		public DOCHOSTUIFLAG dwFlags;
		public int dwDoubleClick;
	}

	public enum ContextMenuTarget
	{
		CONTEXT_MENU_DEFAULT = 0,
		CONTEXT_MENU_ANCHOR = 5
	}

	/// <summary>
	/// The real IDataObject, IOleCommandTarget and IDropTarget declare methods; these are empty, so
	/// nothing can be called through them here.
	/// </summary>
	public interface IDataObject { }

	public interface IOleCommandTarget { }

	public interface IDropTarget { }

	public interface IDocHostUIHandler
	{
		void ShowContextMenu(ContextMenuTarget dwContext, ref POINT ppt, IOleCommandTarget pCommandTarget, object HTMLTagElement);
		void GetHostInfo(ref DOCHOSTUIINFO pInfo);
		void ShowUI(int dwID, object pActiveObject, IOleCommandTarget pCommandTarget, object pFrame, object pDoc);
		void HideUI();
		void UpdateUI();
		void EnableModeless(int fEnable);
		void OnDocWindowActivate(int fActivate);
		void OnFrameWindowActivate(int fActivate);
		void ResizeBorder(ref RECT prcBorder, int pUIWindow, int fRameWindow);
		void TranslateAccelerator(ref MSG lpMsg, ref UUID pguidCmdGroup, int nCmdID);
		void GetOptionKeyPath(ref string pOLESTRchKey, int dw);
		IDropTarget GetDropTarget(IDropTarget pDropTarget);
		object GetExternal();
		void TranslateUrl(int dwTranslate, string pchURLIn, out string ppchURLOut);
		IDataObject FilterDataObject(IDataObject pDO);
	}
}

namespace Ixbeto.DORVIZA.UI.WebBrowser
{
	public interface IOleClientSite
	{
		void SaveObject();
		void GetMoniker(uint dwAssign, uint dwWhichMoniker, object ppmk);
		void GetContainer(object ppContainer);
		void ShowObject();
		void OnShowWindow(bool fShow);
		void RequestNewObjectLayout();
	}

	public interface IOleObject
	{
		void SetClientSite(IOleClientSite pClientSite);
	}
}
