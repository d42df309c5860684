// Plain stand-in for Internet Explorer's web browser control (AxSHDocVw.AxWebBrowser), a renderer
// that can't be had here. It navigates local files and about:blank, and raises BeforeNavigate2
// (uRL in, cancel out), NavigateComplete2 and DocumentComplete in Internet Explorer's order, from
// the message loop after the Navigate call has returned, as the real control does; a newer
// navigation replaces one that has not started. It shows the
// page's text, a label for each line, with its links, which navigate when clicked; a right click
// asks the client site for its context menu. Printing and page setup reach a device and do nothing here.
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
		private readonly List<PageLabel> _lines = new List<PageLabel>();
		private string _text = string.Empty;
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
			Controls.Add(_view);
		}

		public AxHost.State OcxState { get; set; }

		// Under Mono an anchored control in a scrolling parent keeps the largest size it had: the
		// browser is not anchored by Windows Forms, and fills its parent's client area itself, as
		// its anchors in the page view ask.
		public new AnchorStyles Anchor { get; set; }

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			Control parent = Parent;
			if (parent != null)
				parent.Resize += (s, a) => Bounds = parent.ClientRectangle;
		}

		public object Document
		{
			get { return _document; }
		}

		/// <summary>The text the page shows.</summary>
		public string PageText
		{
			get { return _text; }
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
			show();
			if (DocumentComplete != null)
				DocumentComplete(this, new DWebBrowserEvents2_DocumentCompleteEvent(this, url));
		}

		// Lays the page out as text, a label for each line of a block, with its links. A new page
		// gets new labels: a LinkLabel keeps the state of its old links.
		private void show()
		{
			StringBuilder text = new StringBuilder();
			List<LinkLabel.Link> links = new List<LinkLabel.Link>();
			_offsets.Clear();
			if (_document != null)
				write(_document.Root, text, links);
			string all = text.ToString();
			_text = all.Trim();
			_view.Focus();
			_view.SuspendLayout();
			foreach (PageLabel old in _lines)
				old.Dispose();
			_lines.Clear();
			_view.AutoScrollPosition = Point.Empty;
			int start = 0, top = 8;
			foreach (string line in all.Split('\n'))
			{
				if (line.Trim().Length > 0)
					_lines.Add(newLine(line, start, top, links));
				if (_lines.Count > 0)
					top += Font.Height + 2;
				start += line.Length + 1;
			}
			_view.ResumeLayout();
		}

		private PageLabel newLine(string line, int start, int top, List<LinkLabel.Link> links)
		{
			PageLabel label = new PageLabel();
			label.Start = start;
			label.AutoSize = true;
			label.Location = new Point(8, top);
			label.Text = line;
			label.Links.Clear();
			foreach (LinkLabel.Link link in links)
			{
				int from = Math.Max(link.Start, start), to = Math.Min(link.Start + link.Length, start + line.Length);
				if (from < to)
					label.Links.Add(from - start, to - from, link.LinkData);
			}
			label.LinkClicked += (s, e) => navigateTo(_document.Resolve(((HTMLElementClass)e.Link.LinkData).href));
			label.MouseDown += page_MouseDown;
			_view.Controls.Add(label);
			return label;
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
				text.Append('\n');
		}

		private void scrollTo(HtmlNode node)
		{
			int offset;
			if (!_offsets.TryGetValue(node, out offset))
				return;
			PageLabel line = _lines.FindLast(l => l.Start <= offset);
			_view.AutoScrollPosition = new Point(0, line == null ? 0 : line.Top - _view.AutoScrollPosition.Y - 8);
		}

		private void page_MouseDown(object sender, MouseEventArgs e)
		{
			if (_document == null)
				return;
			PageLabel page = (PageLabel)sender;
			LinkLabel.Link link = page.LinkAt(e.X, e.Y);
			_document.activeElement = link == null ? null : link.LinkData;
			IDocHostUIHandler handler = _site as IDocHostUIHandler;
			if (e.Button != MouseButtons.Right || handler == null)
				return;
			Point screen = page.PointToScreen(e.Location);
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
			public int Start;

			public Link LinkAt(int x, int y)
			{
				return PointInLink(x, y);
			}
		}
	}
}
