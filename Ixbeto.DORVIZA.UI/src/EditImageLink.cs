/*
 * Shows a dialog filled in with an image's path, alternative text, alignment, width and height,
 * and lets the caller read the edited values back through the Selected properties once OK closes
 * it. The constructor lays out a grid of five rows and three columns, loads the given values and
 * picks a start folder for browsing. That folder is the page's resources directory when a document
 * is given, or otherwise the folder last browsed to. Browse opens a file dialog in that folder
 * and, when a file is chosen, writes its path into the form and stores its folder in
 * Settings.UserBrowseImagesPath.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Ixbeto.DORVIZA.Config;
using Ixbeto.DORVIZA.UI.HTMLEditor;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// Chooses the image file for an image in the editor, with its alternative text, alignment and
	/// size. The page's own resources folder is offered first.
	/// </summary>
	public class EditImageLink : Form
	{
		private TextBox txtPath = new TextBox();
		private TextBox txtAlt = new TextBox();
		private ComboBox cbAlign = new ComboBox();
		private NumericUpDown numWidth = new NumericUpDown();
		private NumericUpDown numHeight = new NumericUpDown();
		private string _startFolder;

		public EditImageLink(DocumentBase doc, Methodology meth, ContentType docType, string imagePath, string altText,
			ImageAlignOption imageAlign, int imageWidth, int imageHeight, bool isUpdate)
		{
			DialogParts.Frame(this, isUpdate ? "Change Image" : "Insert Image", 360, 230);
			// An image needs a file.
			DialogParts.Buttons(this, true, delegate { return txtPath.Text.Trim().Length > 0; });
			TableLayoutPanel grid = new TableLayoutPanel();
			grid.Dock = DockStyle.Fill;
			grid.ColumnCount = 3;
			Button browse = new Button();
			browse.Text = "&Browse...";
			browse.Click += new EventHandler(browse_Click);
			cbAlign.DropDownStyle = ComboBoxStyle.DropDownList;
			// The list holds every ImageAlignOption value in declaration order, with NotSet first.
			cbAlign.DataSource = Enum.GetValues(typeof(ImageAlignOption));
			// The chained assignment gives both controls a maximum of 5000. The minimum stays at
			// NumericUpDown's default of 0, which is why negative sizes are clamped below.
			numWidth.Maximum = numHeight.Maximum = 5000;
			addRow(grid, "Image file", txtPath, browse);
			addRow(grid, "Alternative text", txtAlt, null);
			addRow(grid, "Alignment", cbAlign, null);
			addRow(grid, "Width", numWidth, null);
			addRow(grid, "Height", numHeight, null);
			Controls.Add(grid);
			// Moving the grid to the front of the z-order makes it dock last, so Fill takes only
			// the space the bottom button row leaves.
			grid.BringToFront();

			txtPath.Text = imagePath;
			txtAlt.Text = altText;
			cbAlign.SelectedItem = imageAlign;
			// Math.Max turns a negative size such as -5 into 0, so the value stays within the
			// control's minimum of 0.
			numWidth.Value = Math.Max(0, imageWidth);
			numHeight.Value = Math.Max(0, imageHeight);
			// With no document, browsing starts in the last folder a user chose an image from.
			_startFolder = doc != null ? Settings.GetResourcesDir(doc.ID) : Settings.UserBrowseImagesPath;
		}

		/// <summary>
		/// Each call fills one row: the caption, the field, and then extra or an empty Label. The
		/// placeholder keeps the next caption in the first column.
		/// </summary>
		private static void addRow(TableLayoutPanel grid, string label, Control field, Control extra)
		{
			Label caption = new Label();
			caption.Text = label;
			field.Width = 180;
			grid.Controls.Add(caption);
			grid.Controls.Add(field);
			grid.Controls.Add(extra ?? new Label());
		}

		public string SelectedImageRef
		{
			get { return txtPath.Text; }
		}

		public string SelectedAltText
		{
			get { return txtAlt.Text; }
		}

		public ImageAlignOption SelectedImageAlignOption
		{
			// Unboxes the enum value selected in the data-bound list.
			get { return (ImageAlignOption)cbAlign.SelectedItem; }
		}

		public int SelectedWidth
		{
			get { return (int)numWidth.Value; }
		}

		public int SelectedHeight
		{
			get { return (int)numHeight.Value; }
		}

		private void browse_Click(object sender, EventArgs e)
		{
			OpenFileDialog fd = new OpenFileDialog();
			fd.Filter = "Image files (*.gif, *.jpg, *.jpeg, *.png, *.bmp)|*.gif;*.jpg;*.jpeg;*.png;*.bmp";
			// When the folder is missing, InitialDirectory is left unset and the dialog uses its
			// own default.
			if (Directory.Exists(_startFolder))
				fd.InitialDirectory = _startFolder;
			if (fd.ShowDialog(this) == DialogResult.OK)
			{
				txtPath.Text = fd.FileName;
				// The chosen file's folder becomes the start folder for later dialogs opened
				// without a document.
				Settings.UserBrowseImagesPath = Path.GetDirectoryName(fd.FileName);
			}
		}
	}
}
