// Plain stand-in for Internet Explorer's automation types (SHDocVw), a renderer and host program
// that can't be had here: the constants ContentViewer passes, and the InternetExplorer object that
// BrowserLauncher drives, which only reports the address it was asked to show.
using System;

namespace SHDocVw
{
	public enum BrowserNavConstants
	{
		navOpenInNewWindow = 1,
		navNoHistory = 2,
		navNoReadFromCache = 4,
		navNoWriteToCache = 8
	}

	public enum OLECMDID
	{
		OLECMDID_PRINT = 6,
		OLECMDID_PRINTPREVIEW = 7,
		OLECMDID_PAGESETUP = 8
	}

	public enum OLECMDEXECOPT
	{
		OLECMDEXECOPT_DODEFAULT = 0,
		OLECMDEXECOPT_PROMPTUSER = 1,
		OLECMDEXECOPT_DONTPROMPTUSER = 2
	}

	public interface InternetExplorer
	{
		void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers);
		bool Visible { get; set; }
	}

	public class InternetExplorerClass : InternetExplorer
	{
		private string _url = "about:blank";
		private bool _visible;

		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			_url = URL;
		}

		public bool Visible
		{
			get { return _visible; }
			set
			{
				_visible = value;
				if (value)
					Console.WriteLine("Internet Explorer (stand-in) shows " + _url);
			}
		}
	}
}
