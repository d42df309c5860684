using System;
using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// Reports left and middle clicks on a control and on the child controls added to it. The
	/// sender of each event is the control that was clicked.
	/// </summary>
	public class DORVIZAMouseHelper
	{
		public event EventHandler LeftClick;
		public event EventHandler MiddleClick;

		public DORVIZAMouseHelper(Control owner)
		{
			AddControl(owner);
		}

		public void AddControl(Control control)
		{
			control.MouseUp += new MouseEventHandler(control_MouseUp);
		}

		private void control_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && LeftClick != null)
				LeftClick(sender, EventArgs.Empty);
			else if (e.Button == MouseButtons.Middle && MiddleClick != null)
				MiddleClick(sender, EventArgs.Empty);
		}
	}
}
