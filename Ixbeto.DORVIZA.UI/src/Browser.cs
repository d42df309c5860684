/*
 * Opens a URL by starting a launcher executable from the application's own directory, passing the
 * URL as its arguments.
 */
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI {
	public class Browser
	{
		/// <summary>
		/// Returns once the process has started and does not wait for the launcher to finish.
		/// </summary>
		public static  void Launch(string url) {
		

			//create launch parameters
			string exeName = Path.Combine(
				Path.GetDirectoryName(Application.ExecutablePath),
				"BrowserLauncher.exe");
			
			ProcessStartInfo info = new ProcessStartInfo(exeName, url);
			info.CreateNoWindow = true;
			info.UseShellExecute = true;
			info.WindowStyle = ProcessWindowStyle.Hidden;
			//launch it
			Process.Start(info);
		}
	}
}
