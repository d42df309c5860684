// Plain stand-in for the MSHTML document object model, over HtmlAgilityPack: only the DOM calls
// ContentViewer makes (body, getElementsByTagName, links.tags("a"/"area") with href read and
// written, anchor names, scrollIntoView, activeElement, the selection's text, the Copy and
// SelectAll commands, createStyleSheet). A link's href reads back as written, with its entities
// decoded as the browser does; following the link resolves it against the page's address.
using System;
using System.Collections;
using System.Windows.Forms;
using HtmlAgilityPack;

namespace mshtml
{
	public interface IHTMLElement
	{
		void scrollIntoView(object varargStart);
	}

	public interface IHTMLAnchorElement
	{
		string name { get; }
		string href { get; set; }
	}

	public interface IHTMLElementCollection : IEnumerable
	{
		int length { get; }
		object tags(object tagName);
	}

	public interface IHTMLTxtRange
	{
		string text { get; }
	}

	public interface IHTMLSelectionObject
	{
		object createRange();
	}

	public interface IHTMLEventObj { }

	public interface IHTMLDocument2
	{
		IHTMLElementCollection links { get; }
	}

	public class HTMLDocument : IHTMLDocument2, IHTMLSelectionObject, IHTMLTxtRange
	{
		private readonly HtmlAgilityPack.HtmlDocument _html = new HtmlAgilityPack.HtmlDocument();
		private readonly string _url;
		private readonly Action<HtmlNode> _scroll;
		private object _activeElement;
		private string _selected;

		internal HTMLDocument(string html, string url, Action<HtmlNode> scroll)
		{
			_html.LoadHtml(html);
			_url = url;
			_scroll = scroll;
		}

		internal HtmlNode Root
		{
			get { return _html.DocumentNode; }
		}

		public string url
		{
			get { return _url; }
		}

		public object body
		{
			get { return new HTMLBody(this, _html.DocumentNode.SelectSingleNode("//body") ?? _html.DocumentNode); }
		}

		public object activeElement
		{
			get { return _activeElement ?? body; }
			internal set { _activeElement = value; }
		}

		public IHTMLElementCollection links
		{
			get { return new HTMLElementCollection(this, _html.DocumentNode.SelectNodes("//a[@href]|//area[@href]")); }
		}

		public IHTMLSelectionObject selection
		{
			get { return this; }
		}

		object IHTMLSelectionObject.createRange()
		{
			return this;
		}

		string IHTMLTxtRange.text
		{
			// Gives null until SelectAll has run; unlike MSHTML's range text, a selection made
			// with the mouse is never seen.
			get { return _selected; }
		}

		public bool queryCommandSupported(string cmdID)
		{
			// Only Copy and SelectAll count as supported here, where MSHTML supports many more
			// commands.
			return cmdID == "Copy" || cmdID == "SelectAll";
		}

		public bool execCommand(string cmdID, bool showUI, object value)
		{
			// SelectAll keeps the whole document's text and Copy puts it on the clipboard; nothing
			// is highlighted on screen, unlike MSHTML.
			if (cmdID == "SelectAll")
				_selected = HtmlEntity.DeEntitize(_html.DocumentNode.InnerText);
			else if (cmdID == "Copy" && !string.IsNullOrEmpty(_selected))
				Clipboard.SetText(_selected);
			return queryCommandSupported(cmdID);
		}

		public object createStyleSheet(string bstrHref, int lIndex)
		{
			// Returns null, where MSHTML creates and returns a style sheet object, so no styles
			// reach the shown page.
			return null;
		}

		internal object Wrap(HtmlNode node)
		{
			switch (node.Name)
			{
				case "a": return new HTMLAnchorElementClass(this, node);
				case "area": return new HTMLAreaElementClass(this, node);
				default: return new HTMLElementClass(this, node);
			}
		}

		// Resolves an address as the browser does: absolute ones stay, "#x" stays on this page,
		// others are taken relative to the page's folder.
		internal string Resolve(string href)
		{
			if (href.IndexOf(':') > 1)
				return href;
			string page = _url.Split('#')[0];
			if (href.StartsWith("#"))
				return page + href;
			return page.Substring(0, page.LastIndexOf('/') + 1) + href;
		}

		internal void ScrollTo(HtmlNode node)
		{
			_scroll(node);
		}
	}

	public class HTMLElementClass : IHTMLElement
	{
		internal readonly HTMLDocument Document;
		internal readonly HtmlNode Node;

		internal HTMLElementClass(HTMLDocument document, HtmlNode node)
		{
			Document = document;
			Node = node;
		}

		public IHTMLElementCollection getElementsByTagName(string v)
		{
			return new HTMLElementCollection(Document, Node.SelectNodes(".//" + v.ToLowerInvariant()));
		}

		public void scrollIntoView(object varargStart)
		{
			Document.ScrollTo(Node);
		}

		public string href
		{
			get { return HtmlEntity.DeEntitize(Node.GetAttributeValue("href", "")); }
			set { Node.SetAttributeValue("href", value); }
		}
	}

	public class HTMLBody : HTMLElementClass
	{
		internal HTMLBody(HTMLDocument document, HtmlNode node) : base(document, node) { }

		/// <summary>
		/// A plain stored value: setting it scrolls nothing, unlike MSHTML's body.scrollLeft.
		/// </summary>
		public int scrollLeft { get; set; }
	}

	public class HTMLAnchorElementClass : HTMLElementClass, IHTMLAnchorElement
	{
		internal HTMLAnchorElementClass(HTMLDocument document, HtmlNode node) : base(document, node) { }

		public string name
		{
			get { return Node.GetAttributeValue("name", null); }
		}
	}

	public class HTMLAreaElementClass : HTMLElementClass
	{
		internal HTMLAreaElementClass(HTMLDocument document, HtmlNode node) : base(document, node) { }
	}

	public class HTMLElementCollection : IHTMLElementCollection
	{
		private readonly HTMLDocument _document;
		private readonly ArrayList _nodes = new ArrayList();

		internal HTMLElementCollection(HTMLDocument document, IEnumerable nodes)
		{
			_document = document;
			if (nodes != null)
			{
				foreach (object node in nodes)
					_nodes.Add(node);
			}
		}

		public int length
		{
			get { return _nodes.Count; }
		}

		public object tags(object tagName)
		{
			ArrayList matching = new ArrayList();
			foreach (HtmlNode node in _nodes)
				if (string.Equals(node.Name, Convert.ToString(tagName), StringComparison.OrdinalIgnoreCase))
					matching.Add(node);
			return new HTMLElementCollection(_document, matching);
		}

		public IEnumerator GetEnumerator()
		{
			foreach (HtmlNode node in _nodes)
				yield return _document.Wrap(node);
		}
	}
}
