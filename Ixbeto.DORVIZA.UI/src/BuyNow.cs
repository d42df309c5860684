using System.Windows.Forms;
using Ixbeto.DORVIZA.Config;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// Tells a trial user that the action needs the full version of DORVIZA.
	/// </summary>
	public class BuyNow : Form
	{
		public BuyNow(DORVIZAAction action)
		{
			DialogParts.Frame(this, "Buy DORVIZA", 360, 120);
			DialogParts.Buttons(this, false);
			DialogParts.Message(this, action == DORVIZAAction.EXCEED_EXPORT
				? "The trial version of DORVIZA exports a few sample templates only. Buy DORVIZA to export every template."
				: "This feature is not available in the trial version of DORVIZA. Buy DORVIZA to use it.", 80);
		}
	}
}
