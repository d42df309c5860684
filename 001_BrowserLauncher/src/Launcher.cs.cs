using System;

namespace BrowserLauncher
{
    class Launcher
    {
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // No argument throws here; the empty catch exits silently.
                string url = args[0];
                SHDocVw.InternetExplorer ie = new SHDocVw.InternetExplorerClass();
                // Type.Missing tells COM these optional Navigate parameters are omitted.
                object arg = System.Type.Missing;

                ie.Navigate(url, ref arg, ref arg, ref arg, ref arg);
                ie.Visible = true;
            }
            catch (Exception e)
            {
            }
        }
    }
}
