// Plain stand-in for Internet Explorer's web browser control (AxSHDocVw.AxWebBrowser), a renderer
// that can't be had here. It navigates local files and about:blank, and raises BeforeNavigate2
// (uRL in, cancel out), NavigateComplete2 and DocumentComplete in Internet Explorer's order, from
// the message loop after the Navigate call has returned, as the real control does; a newer
// navigation replaces one that has not started. It shows the
// page's text with its links, which navigate when clicked; a right click asks the client site for
// its context menu. Printing and page setup reach a device and do nothing here.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using HtmlAgilityPack;
using Ixbeto.DORVIZA.UI.WebBrowser;
using mshtml;
using MsHtmlCustomization;
using SHDocVw;

namespace AxSHDocVw
{
	public delegate void DWebBrowserEvents2_BeforeNavigate2EventHandler(object sender, DWebBrowserEvents2_BeforeNavigate2Event e);
	public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler(object sender, DWebBrowserEvents2_NavigateComplete2Event e);
	public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object sender, DWebBrowserEvents2_DocumentCompleteEvent e);

	public class DWebBrowserEvents2_BeforeNavigate2Event
	{
		public object pDisp;
		public object uRL;
		public bool cancel;

		public DWebBrowserEvents2_BeforeNavigate2Event(object pDisp, object uRL)
		{
			this.pDisp = pDisp;
			this.uRL = uRL;
		}
	}

	public class DWebBrowserEvents2_NavigateComplete2Event
	{
		public object pDisp;
		public object uRL;

		public DWebBrowserEvents2_NavigateComplete2Event(object pDisp, object uRL)
		{
			this.pDisp = pDisp;
			this.uRL = uRL;
		}
	}

	public class DWebBrowserEvents2_DocumentCompleteEvent
	{
		public object pDisp;
		public object uRL;

		public DWebBrowserEvents2_DocumentCompleteEvent(object pDisp, object uRL)
		{
			this.pDisp = pDisp;
			this.uRL = uRL;
		}
	}

	public class AxWebBrowser : Control, ISupportInitialize, IOleObject
	{
		private readonly Panel _view = new Panel();
		private readonly PageLabel _page = new PageLabel();
		private readonly Dictionary<HtmlNode, int> _offsets = new Dictionary<HtmlNode, int>();
		private IOleClientSite _site;
		private HTMLDocument _document;
		private int _navigations;

		public event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;
		public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;
		public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;

		public AxWebBrowser()
		{
			_view.Dock = DockStyle.Fill;
			_view.AutoScroll = true;
			_view.BackColor = Color.White;
			_page.AutoSize = true;
			_page.Location = new Point(8, 8);
			_page.LinkClicked += (s, e) => navigateTo(_document.Resolve(((HTMLElementClass)e.Link.LinkData).href));
			_page.MouseDown += page_MouseDown;
			_view.Controls.Add(_page);
			Controls.Add(_view);
		}

		public AxHost.State OcxState { get; set; }

		public object Document
		{
			get { return _document; }
		}

		/// <summary>The text the page shows.</summary>
		public string PageText
		{
			get { return _page.Text; }
		}

		public object GetOcx()
		{
			return this;
		}

		void IOleObject.SetClientSite(IOleClientSite pClientSite)
		{
			_site = pClientSite;
		}

		public void BeginInit() { }

		public void EndInit() { }

		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			navigateTo(URL);
		}

		public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			navigateTo(Convert.ToString(URL));
		}

		public void Refresh2(ref object Level)
		{
			show();
		}

		public void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut)
		{
		}

		private void navigateTo(string url)
		{
			if (!IsHandleCreated)
				CreateHandle();
			BeginInvoke(new Action<string, int>(load), url, ++_navigations);
		}

		private void load(string url, int navigation)
		{
			if (navigation != _navigations || IsDisposed)
				return;
			// As Internet Explorer does, a local file's address is reported as its path.
			string reported = url.StartsWith("file://") ? Uri.UnescapeDataString(url.Substring(7)) : url;
			DWebBrowserEvents2_BeforeNavigate2Event before = new DWebBrowserEvents2_BeforeNavigate2Event(this, reported);
			if (BeforeNavigate2 != null)
				BeforeNavigate2(this, before);
			if (before.cancel)
				return;

			// An anchor on the page already shown only scrolls to it.
			string page = url.Split('#')[0];
			if (_document != null && url.Contains("#") && page == _document.url.Split('#')[0])
			{
				HtmlNode anchor = _document.Root.SelectSingleNode(string.Format("//a[@name='{0}']", url.Substring(url.IndexOf('#') + 1)));
				if (anchor != null)
					_document.ScrollTo(anchor);
				return;
			}

			string html = string.Empty;
			string path = page.StartsWith("mhtml:") ? page.Substring(6) : page;
			if (path.StartsWith("file://"))
				html = File.ReadAllText(Uri.UnescapeDataString(path.Substring(7)));
			_document = new HTMLDocument(html, url, scrollTo);
			if (NavigateComplete2 != null)
				NavigateComplete2(this, new DWebBrowserEvents2_NavigateComplete2Event(this, url));
			if (DocumentComplete != null)
				DocumentComplete(this, new DWebBrowserEvents2_DocumentCompleteEvent(this, url));
			show();
		}

		// Lays the page out as text, a line for each block, with its links.
		private void show()
		{
			StringBuilder text = new StringBuilder();
			List<LinkLabel.Link> links = new List<LinkLabel.Link>();
			_offsets.Clear();
			if (_document != null)
				write(_document.Root, text, links);
			_page.Links.Clear();
			_page.Text = text.ToString().Trim();
			foreach (LinkLabel.Link link in links)
				if (link.Start + link.Length <= _page.Text.Length)
					_page.Links.Add(link);
		}

		private void write(HtmlNode node, StringBuilder text, List<LinkLabel.Link> links)
		{
			if (node.NodeType == HtmlNodeType.Text)
			{
				string words = HtmlEntity.DeEntitize(node.InnerText).Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ');
				if (words.Trim().Length > 0)
					text.Append(words);
				return;
			}
			if (node.Name == "script" || node.Name == "style" || node.Name == "head")
				return;
			int start = text.Length;
			_offsets[node] = start;
			foreach (HtmlNode child in node.ChildNodes)
				write(child, text, links);
			if ((node.Name == "a" || node.Name == "area") && node.Attributes["href"] != null && text.Length > start)
			{
				LinkLabel.Link link = new LinkLabel.Link(start, text.Length - start);
				link.LinkData = _document.Wrap(node);
				links.Add(link);
			}
			if (Array.IndexOf(new[] { "p", "br", "div", "h1", "h2", "h3", "h4", "li", "tr", "table" }, node.Name) >= 0)
				text.Append(Environment.NewLine);
		}

		private void scrollTo(HtmlNode node)
		{
			int offset;
			if (_offsets.TryGetValue(node, out offset) && _page.Text.Length > 0)
				_view.AutoScrollPosition = new Point(0, _page.Height * offset / _page.Text.Length);
		}

		private void page_MouseDown(object sender, MouseEventArgs e)
		{
			if (_document == null)
				return;
			LinkLabel.Link link = _page.LinkAt(e.X, e.Y);
			_document.activeElement = link == null ? null : link.LinkData;
			IDocHostUIHandler handler = _site as IDocHostUIHandler;
			if (e.Button != MouseButtons.Right || handler == null)
				return;
			Point screen = _page.PointToScreen(e.Location);
			POINT point = new POINT { x = screen.X, y = screen.Y };
			try
			{
				handler.ShowContextMenu(link == null ? ContextMenuTarget.CONTEXT_MENU_DEFAULT : ContextMenuTarget.CONTEXT_MENU_ANCHOR,
					ref point, null, _document.activeElement);
			}
			catch (COMException)
			{
				// The host reports through the exception whether it showed its own menu.
			}
		}

		private class PageLabel : LinkLabel
		{
			public Link LinkAt(int x, int y)
			{
				return PointInLink(x, y);
			}
		}
	}
}
