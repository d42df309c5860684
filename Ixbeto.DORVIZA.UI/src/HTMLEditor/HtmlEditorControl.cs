using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using HtmlAgilityPack;

namespace Ixbeto.DORVIZA.UI.HTMLEditor
{
	/// <summary>
	/// How an image lines up with the text around it, as the img element's align attribute.
	/// </summary>
	public enum ImageAlignOption
	{
		NotSet,
		Left,
		Right,
		Top,
		Middle,
		Bottom
	}

	public delegate void InsertImageEventHandler(object sender, InsertImageEventArgs e);
	public delegate void InsertPageLinkEventHandler(object sender, PageLinkEventArgs e);
	public delegate void HtmlExceptionEventHandler(object sender, HtmlExceptionEventArgs e);

	/// <summary>
	/// The image under the selection, when the selection is one; otherwise empty values.
	/// </summary>
	public class InsertImageEventArgs : EventArgs
	{
		public string ImagePath = string.Empty;
		public string AltText = string.Empty;
		public ImageAlignOption ImageAlign = ImageAlignOption.NotSet;
		public int ImageWidth;
		public int ImageHeight;
		public bool IsUpdate;
	}

	/// <summary>
	/// The selected text, and the address of the link it is, if any.
	/// </summary>
	public class PageLinkEventArgs : EventArgs
	{
		public string SelectedText = string.Empty;
		public string Url = string.Empty;
		public bool IsImageElement;
	}

	public class HtmlExceptionEventArgs : EventArgs
	{
		private Exception _exception;

		public HtmlExceptionEventArgs(Exception exception)
		{
			_exception = exception;
		}

		public Exception ExceptionObject
		{
			get { return _exception; }
		}
	}

	/// <summary>
	/// Edits the HTML of a page's body as text. The toolbar asks the host for an image or a page
	/// to link to; SetImage and SetPageLink then write the element in place of the selection.
	/// </summary>
	public class HtmlEditorControl : UserControl
	{
		private ToolBar toolbar = new ToolBar();
		private ToolBarButton btnImage = new ToolBarButton("Insert Image");
		private ToolBarButton btnLink = new ToolBarButton("Insert Link");
		private TextBox txtHtml = new TextBox();
		private bool _isLockedDown;
		private string _styleSheet = string.Empty;

		public event InsertImageEventHandler InsertImage;
		public event InsertPageLinkEventHandler InsertPageLink;
		public event HtmlExceptionEventHandler HtmlException;

		public HtmlEditorControl()
		{
			txtHtml.Multiline = true;
			txtHtml.AcceptsReturn = true;
			txtHtml.AcceptsTab = true;
			txtHtml.ScrollBars = ScrollBars.Both;
			txtHtml.Dock = DockStyle.Fill;
			toolbar.Buttons.Add(btnImage);
			toolbar.Buttons.Add(btnLink);
			toolbar.ButtonClick += new ToolBarButtonClickEventHandler(toolbar_ButtonClick);
			Controls.Add(txtHtml);
			Controls.Add(toolbar);
		}

		public bool EnableVisualStyles { get; set; }

		public DockStyle ToolbarDock
		{
			get { return toolbar.Dock; }
			set { toolbar.Dock = value; }
		}

		public bool IsLockedDown
		{
			get { return _isLockedDown; }
			set
			{
				_isLockedDown = value;
				txtHtml.ReadOnly = value;
				toolbar.Enabled = !value;
			}
		}

		/// <summary>
		/// The inner HTML of the body. A whole document may be given: only its body is kept.
		/// </summary>
		public string InnerHtml
		{
			get { return txtHtml.Text; }
			set
			{
				HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
				doc.LoadHtml(value ?? string.Empty);
				HtmlNode body = doc.DocumentNode.SelectSingleNode("//body");
				txtHtml.Text = body != null ? body.InnerHtml : (value ?? string.Empty);
			}
		}

		/// <summary>
		/// The body element with its content, as a page is stored.
		/// </summary>
		public string BodyHtml
		{
			get { return "<body>" + txtHtml.Text + "</body>"; }
			set { InnerHtml = value; }
		}

		public string InnerText
		{
			get
			{
				HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
				doc.LoadHtml(txtHtml.Text);
				return HtmlEntity.DeEntitize(doc.DocumentNode.InnerText);
			}
			set { txtHtml.Text = HtmlEntity.Entitize(value ?? string.Empty); }
		}

		/// <summary>
		/// The stylesheet the page is edited with; it does not change the HTML.
		/// </summary>
		public string StyleSheet
		{
			get { return _styleSheet; }
		}

		public void LoadFromFile(string path)
		{
			InnerHtml = File.ReadAllText(path);
		}

		public void LinkStyleSheet(string path)
		{
			_styleSheet = path;
		}

		public void scrollToTop()
		{
			txtHtml.SelectionStart = 0;
			txtHtml.SelectionLength = 0;
			txtHtml.ScrollToCaret();
		}

		public void SetImage(string imageRef, string altText, ImageAlignOption align, int width, int height, bool isUpdate)
		{
			string img = string.Format("<img src=\"{0}\" alt=\"{1}\"", HtmlEntity.Entitize(imageRef), HtmlEntity.Entitize(altText ?? ""));
			if (align != ImageAlignOption.NotSet)
				img += string.Format(" align=\"{0}\"", align.ToString().ToLower());
			if (width > 0)
				img += string.Format(" width=\"{0}\"", width);
			if (height > 0)
				img += string.Format(" height=\"{0}\"", height);
			replaceSelection(img + ">");
		}

		/// <summary>
		/// Writes a link to url around text in place of the selection; with neither, the link
		/// that is selected is replaced by its content.
		/// </summary>
		public void SetPageLink(string text, string url)
		{
			if (text == null && url == null)
			{
				Match link = Regex.Match(txtHtml.SelectedText, "^<a\\b[^>]*>(.*)</a>$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				if (link.Success)
					replaceSelection(link.Groups[1].Value);
			}
			else
			{
				replaceSelection(string.Format("<a href=\"{0}\">{1}</a>", url, text));
			}
		}

		private void replaceSelection(string html)
		{
			// The selected text's length is used, as Mono's SelectionLength can count past it.
			int start = txtHtml.SelectionStart;
			txtHtml.Text = txtHtml.Text.Remove(start, txtHtml.SelectedText.Length).Insert(start, html);
			txtHtml.Select(start, html.Length);
		}

		// Reads the selection as a single element, when it is one.
		private HtmlNode selectedElement(string name)
		{
			string selected = txtHtml.SelectedText.Trim();
			if (!Regex.IsMatch(selected, "^<" + name + "\\b", RegexOptions.IgnoreCase))
				return null;
			HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
			doc.LoadHtml(selected);
			return doc.DocumentNode.FirstChild;
		}

		private void toolbar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			try
			{
				if (e.Button == btnImage && InsertImage != null)
				{
					InsertImageEventArgs args = new InsertImageEventArgs();
					HtmlNode img = selectedElement("img");
					if (img != null)
					{
						args.IsUpdate = true;
						args.ImagePath = img.GetAttributeValue("src", "");
						args.AltText = img.GetAttributeValue("alt", "");
						args.ImageWidth = img.GetAttributeValue("width", 0);
						args.ImageHeight = img.GetAttributeValue("height", 0);
						string align = img.GetAttributeValue("align", "");
						foreach (ImageAlignOption option in Enum.GetValues(typeof(ImageAlignOption)))
						{
							if (string.Equals(option.ToString(), align, StringComparison.OrdinalIgnoreCase))
								args.ImageAlign = option;
						}
					}
					InsertImage(this, args);
				}
				else if (e.Button == btnLink && InsertPageLink != null)
				{
					PageLinkEventArgs args = new PageLinkEventArgs();
					args.SelectedText = txtHtml.SelectedText;
					args.IsImageElement = selectedElement("img") != null;
					HtmlNode link = selectedElement("a");
					if (link != null)
					{
						args.SelectedText = link.InnerHtml;
						args.Url = link.GetAttributeValue("href", "");
					}
					InsertPageLink(this, args);
				}
			}
			catch (Exception ex)
			{
				if (HtmlException != null)
					HtmlException(this, new HtmlExceptionEventArgs(ex));
			}
		}
	}
}
