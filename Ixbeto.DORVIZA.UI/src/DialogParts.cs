using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// Builds the parts that the simple dialogs share: a fixed dialog frame, a message at the top
	/// and an OK and Cancel row at the bottom.
	/// </summary>
	internal class DialogParts
	{
		public static void Frame(Form form, string title, int width, int height)
		{
			form.Text = title;
			form.ClientSize = new Size(width, height);
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.MaximizeBox = false;
			form.MinimizeBox = false;
			form.ShowInTaskbar = false;
			form.StartPosition = FormStartPosition.CenterParent;
		}

		public static Label Message(Form form, string text, int height)
		{
			Label label = new Label();
			label.Text = text;
			label.Dock = DockStyle.Top;
			label.Height = height;
			label.Padding = new Padding(8);
			form.Controls.Add(label);
			return label;
		}

		/// <summary>
		/// Adds OK and, when asked, Cancel as the form's accept and cancel buttons. Given isValid,
		/// OK closes the dialog only when the input is valid.
		/// </summary>
		public static Button Buttons(Form form, bool withCancel, Func<bool> isValid = null)
		{
			FlowLayoutPanel row = new FlowLayoutPanel();
			row.Dock = DockStyle.Bottom;
			row.Height = 36;
			row.FlowDirection = FlowDirection.RightToLeft;
			Button ok = new Button();
			ok.Text = "&OK";
			// Under Mono a button's DialogResult closes the dialog whatever its click handlers do.
			if (isValid == null)
				ok.DialogResult = DialogResult.OK;
			else
				ok.Click += delegate { if (isValid()) form.DialogResult = DialogResult.OK; };
			row.Controls.Add(ok);
			form.AcceptButton = ok;
			if (withCancel)
			{
				Button cancel = new Button();
				cancel.Text = "&Cancel";
				cancel.DialogResult = DialogResult.Cancel;
				row.Controls.Add(cancel);
				form.CancelButton = cancel;
			}
			form.Controls.Add(row);
			return ok;
		}
	}
}
