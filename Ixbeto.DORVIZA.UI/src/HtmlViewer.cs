/*
 * Shows the given HTML in an editable, scrolling multiline box; Html reads the box's current text,
 * so any edits are taken from it after the dialog closes.
 */
using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// Shows a page's HTML source for editing.
	/// </summary>
	public class HtmlViewer : Form
	{
		private TextBox txtHtml = new TextBox();

		public HtmlViewer(string html)
		{
			DialogParts.Frame(this, "HTML Source", 600, 400);
			DialogParts.Buttons(this, true);
			txtHtml.Multiline = true;
			txtHtml.ScrollBars = ScrollBars.Both;
			txtHtml.Dock = DockStyle.Fill;
			txtHtml.Text = html;
			Controls.Add(txtHtml);
			txtHtml.BringToFront();
		}

		public string Html
		{
			get { return txtHtml.Text; }
		}
	}
}
