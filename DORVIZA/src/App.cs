using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Elrora.Licensing;
using Elrora.Licensing.UI;
using Ixbeto.DORVIZA;
using Ixbeto.DORVIZA.Config;
using Ixbeto.DORVIZA.UI;

namespace DORVIZA
{
	/// <summary>
	/// The program's start: the licence check first, then the user's data made ready, then the
	/// main window.
	/// </summary>
	public class App
	{
		/// <summary>
		/// The edition of this build.
		/// </summary>
		public const ProductEdition Edition = ProductEdition.Enterprise;

		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(application_ThreadException);
			ExtendedLicense license;
			try
			{
				license = (ExtendedLicense)LicenseManager.Validate(typeof(MainLayoutPro), null);
			}
			catch (LicenseException e)
			{
				MessageBox.Show(e.Message, "DORVIZA", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			try
			{
				Start(license);
			}
			catch (Exception e)
			{
				ErrorDisplay.ShowError(e);
			}
		}

		public static void Start(ExtendedLicense license)
		{
			PrepareData(Application.ExecutablePath, Assembly.GetExecutingAssembly());
			if (Settings.IsFirstRun)
				CreateMyMethodology();
			Application.Run(new MainLayoutPro(license));
		}

		/// <summary>
		/// Sets up the user's database, stylesheets and resources as Settings.SetFirstRun
		/// decides, finds a shared database, applies a restore waiting from the last run, and
		/// updates the database to this version.
		/// </summary>
		public static void PrepareData(string exePath, Assembly assembly)
		{
			Settings.ProductEdition = Edition;
			string lastDataPath = Settings.DORVIZAAppDataPath;
			bool importDBRequired, copyTemplateRequired, dbCompressionRequired;
			Settings.SetFirstRun(exePath, assembly, out importDBRequired, out copyTemplateRequired, out dbCompressionRequired);
			if (copyTemplateRequired)
				Settings.CopyTemplateDB();
			if (copyTemplateRequired || !File.Exists(Settings.ViewDefaultStylesheet))
				Settings.CopyStylesheets(exePath);
			locateSharedDatabase(exePath, lastDataPath);
			ApplyPendingRestore();
			MethodologyController.ResetDatasources();
			if (DatabaseUpdateController.IsDatabaseUpdateRequired(true))
				DatabaseUpdateController.UpdateDatabase(true);
			if (dbCompressionRequired)
				DocumentController.CompressBinaryContent();
			if (importDBRequired)
				new ImportMethodology().ShowDialog();
		}

		/// <summary>
		/// A multi-user install keeps its database in a shared folder: the server's install asks
		/// where to put it, a client's where to find it, unless it was found before.
		/// </summary>
		private static void locateSharedDatabase(string exePath, string lastDataPath)
		{
			string exeDir = Path.GetDirectoryName(exePath);
			bool isClient = File.Exists(Path.Combine(exeDir, "DORVIZAClient.dll"));
			if (!isClient && !File.Exists(Path.Combine(exeDir, "DORVIZALocator.dll")))
				return;
			if (lastDataPath != null && lastDataPath != Settings.DORVIZAAppDataPath && File.Exists(Path.Combine(lastDataPath, "DORVIZAUser.dat")))
			{
				Settings.SetUpBasePath(lastDataPath);
				return;
			}
			DORVIZADatabaseLocator locator = new DORVIZADatabaseLocator(isClient);
			locator.ShowDialog();
			if (locator.path == "")
				return;
			if (isClient)
				Settings.SetUpBasePath(locator.path);
			else
				Settings.CopyExistingDatabaseToNewLocation(locator.path);
		}

		/// <summary>
		/// A restore unpacks the backup beside the data and names its folder in
		/// Settings.TempRestorePath; its database and page resources replace the user's here.
		/// </summary>
		public static void ApplyPendingRestore()
		{
			string restored = Settings.TempRestorePath;
			if (restored == null || restored == "" || !Directory.Exists(restored))
				return;
			foreach (string database in Directory.GetFiles(restored, "*.dat"))
				File.Copy(database, Settings.UserDatasourcePath, true);
			int id;
			foreach (string folder in Directory.GetDirectories(Settings.UserHtmlResourcesPath))
			{
				if (int.TryParse(Path.GetFileName(folder), out id))
					Directory.Delete(folder, true);
			}
			foreach (string folder in Directory.GetDirectories(restored))
				Directory.Move(folder, Path.Combine(Settings.UserHtmlResourcesPath, Path.GetFileName(folder)));
			Directory.Delete(restored, true);
			Settings.TempRestorePath = "";
			Settings.UserRecentPages = "";
			Settings.UserFavourites = "";
		}

		/// <summary>
		/// On the first run the user names a copy of the default methodology to customize.
		/// </summary>
		public static void CreateMyMethodology()
		{
			MyDORVIZADialogue naming = new MyDORVIZADialogue();
			naming.ShowDialog();
			Methodology source = MethodologyController.GetMethodology(Settings.DefaultMethodologyID, true);
			ShowProgress progress = new ShowProgress();
			progress.DoDuplicateMethodology(naming.MethodologyName, source.Description, source.ID);
			if (progress.Methodology != null)
				Settings.MyDORVIZA_MethodologyID = progress.Methodology.ID;
			Settings.IsFirstRun = false;
		}

		private static void application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			ErrorDisplay.ShowError(e.Exception);
		}
	}
}
