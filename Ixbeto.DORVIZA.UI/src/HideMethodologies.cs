using System;
using System.Collections;
using System.Windows.Forms;
using Ixbeto.DORVIZA.Config;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// Chooses the methodologies that the content view shows. The others are kept in
	/// Settings.HiddenMethodologies as a comma-separated list of IDs.
	/// </summary>
	public class HideMethodologies : Form
	{
		private CheckedListBox lbMeths = new CheckedListBox();

		public HideMethodologies()
		{
			DialogParts.Frame(this, "Show Methodologies", 320, 300);
			Button ok = DialogParts.Buttons(this, true);
			ok.Click += new EventHandler(ok_Click);
			lbMeths.Dock = DockStyle.Fill;
			lbMeths.CheckOnClick = true;
			Controls.Add(lbMeths);
			lbMeths.BringToFront();
			DialogParts.Message(this, "Select the methodologies you want to see in the DORVIZA content view.", 40);

			ArrayList hidden = new ArrayList(Settings.HiddenMethodologies.Split(','));
			foreach (Methodology m in MethodologyController.ListAll(true))
			{
				// The system methodology holds DORVIZA's own pages and is never offered.
				if (m.ID != Settings.SystemMethodologyID)
					lbMeths.Items.Add(new MethodologyItem(m), !hidden.Contains(m.ID.ToString()));
			}
		}

		private void ok_Click(object sender, EventArgs e)
		{
			ArrayList hidden = new ArrayList(new string[] { "0", Settings.SystemMethodologyID.ToString() });
			for (int i = 0; i < lbMeths.Items.Count; i++)
			{
				if (!lbMeths.GetItemChecked(i))
					hidden.Add(((MethodologyItem)lbMeths.Items[i]).ID.ToString());
			}
			Settings.HiddenMethodologies = string.Join(",", (string[])hidden.ToArray(typeof(string)));
		}
	}
}
