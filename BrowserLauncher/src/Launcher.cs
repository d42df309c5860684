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
                // No argument throws here, and is reported as any failure below.
                string url = args[0];
                SHDocVw.InternetExplorer ie = new SHDocVw.InternetExplorerClass();
                // Type.Missing tells COM these optional Navigate parameters are omitted.
                object arg = Type.Missing;

                ie.Navigate(url, ref arg, ref arg, ref arg, ref arg);
                ie.Visible = true;
            }
            catch (Exception e)
            {
                // A launch that fails says so and exits with an error code the caller can read.
                Console.Error.WriteLine(e.Message);
                Environment.ExitCode = 1;
            }
        }
    }
}
