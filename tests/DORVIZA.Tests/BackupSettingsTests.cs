/*
 * Runs Backup and the first-run and per-edition rules of Settings against real files. The
 * constructor calls TestData.Fresh, and xUnit makes a new instance for each fact, so every fact
 * starts from that state. The facts then change Settings values such as ProductEdition and
 * TempRestorePath, and they move or delete the user database file. Backup reports restore problems
 * through its BackupError event, but Create throws when it has no Destination. The flags helper
 * folds the three outputs of Settings.SetFirstRun into one string, so each first-run case is a
 * single assertion.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Ixbeto.DORVIZA.Config;
using Xunit;

namespace DORVIZA.Tests
{
	/// <summary>
	/// Backup and restore of the user data, and the first-run rules that decide how the user
	/// database is obtained.
	/// </summary>
	public class BackupSettingsTests
	{
		public BackupSettingsTests()
		{
			TestData.Fresh();
		}

		[Fact]
		public void ABackupRestoresTheDatabaseAndPageResourcesIntoAPendingFolder()
		{
			string resources = Settings.GetResourcesDir(100000001);
			Directory.CreateDirectory(resources);
			File.WriteAllText(Path.Combine(resources, "logo.gif"), "GIF");
			// The folders named 100000001, 100000002 and 12 are numbered page folders, but this
			// one is not numbered, and the restore is expected to leave it out.
			Directory.CreateDirectory(Path.Combine(Settings.UserHtmlResourcesPath, "notapage"));
			Directory.CreateDirectory(Settings.GetResourcesDir(100000002));
			File.WriteAllText(Path.Combine(Settings.GetResourcesDir(100000002), "plan.gif"), "GIF");
			Directory.CreateDirectory(Path.Combine(Settings.UserHtmlResourcesPath, "12"));
			File.WriteAllText(Path.Combine(Settings.UserHtmlResourcesPath, "12", "a.gif"), "GIF");
			Backup backup = new Backup();
			backup.Destination = TestData.TempFile("Saved.pmb");
			// A larger file left where the backup goes is replaced.
			File.WriteAllBytes(backup.Destination, new byte[2000000]);
			backup.Create();

			Backup restore = new Backup();
			restore.Destination = backup.Destination;
			restore.Restore();

			// The restored database takes the backup file's own name with .dat, so Saved.pmb gives
			// Saved.dat in TempRestorePath.
			Assert.Equal(File.ReadAllBytes(Settings.UserDatasourcePath), File.ReadAllBytes(Path.Combine(Settings.TempRestorePath, "Saved.dat")));
			Assert.Equal("GIF", File.ReadAllText(Path.Combine(Settings.TempRestorePath, "100000001", "logo.gif")));
			Assert.False(Directory.Exists(Path.Combine(Settings.TempRestorePath, "notapage")));

			// The images of the pages asked for are taken from the archive named.
			string images = Path.GetDirectoryName(TestData.TempFile("images"));
			// Only page 100000001 is asked for, so its folder is the only one taken out of the
			// archive, even though 100000002 and 12 are in it too.
			new Backup().ExtractImages(new[] { 100000001 }, backup.Destination, images);
			Assert.Equal(new[] { Path.Combine(images, "100000001") }, Directory.GetDirectories(images));
		}

		[Fact]
		public void ABackupFromAnotherEditionOrNotABackupIsRefused()
		{
			Backup backup = new Backup();
			Assert.Throws<InvalidOperationException>(() => backup.Create());
			backup.Destination = TestData.TempFile("Other.pmb");
			backup.Create();
			// The backup was made under the edition that Fresh leaves, which the message names as
			// Enterprise. Switching to Standard afterwards makes it foreign, and the cleared
			// TempRestorePath shows whether a refused restore leaves anything pending.
			Settings.TempRestorePath = "";
			Settings.ProductEdition = ProductEdition.Standard;
			string error = null;
			backup.BackupError += (s, e) => error = e.Message;
			backup.Restore();
			Assert.Equal("This backup file was created using DORVIZA Enterprise. Only backups from DORVIZA Standard can be restored.", error);
			Assert.Equal("", Settings.TempRestorePath);

			backup.Destination = TestData.TempFile("Broken.pmb");
			File.WriteAllText(backup.Destination, "not a zip");
			backup.Restore();
			// An archive that is not a zip is reported through the same BackupError handler rather
			// than thrown.
			Assert.Equal("An error occurred loading the backup file", error);
		}

		private static string flags(Assembly assembly)
		{
			bool import, copy, compress;
			Settings.SetFirstRun(TestData.ExePath, assembly, out import, out copy, out compress);
			return string.Format("import={0} copy={1} compress={2}", import, copy, compress);
		}

		[Fact]
		public void FirstRunCopiesTheTemplateAdoptsAnOlderDatabaseOrForcesTheTemplate()
		{
			Assembly plain = typeof(TestData).Assembly;
			File.Delete(Settings.UserDatasourcePath);
			// With no user database, first run asks only for the template copy, and DatasourcePath
			// points at DORVIZA.dat beside ExePath.
			Assert.Equal("import=False copy=True compress=False", flags(plain));
			Assert.Equal(Path.Combine(Path.GetDirectoryName(TestData.ExePath), "DORVIZA.dat"), Settings.DatasourcePath);
			Assert.True(File.Exists(Settings.DatasourcePath));
			// A connection string as the settings write it is read back as it was.
			string user = Settings.UserDatasource;
			Settings.UserDatasource = user;
			Assert.Equal(user, Settings.UserDatasource);

			Settings.CopyTemplateDB();
			Assert.Equal("import=False copy=False compress=False", flags(plain));
			// The user database now exists, so the plain assembly needs nothing, but this
			// configured assembly still asks for the copy.
			Assert.Equal("import=False copy=True compress=False", flags(TestData.Configured(false, true)));

			// A database left by an older version is moved in, and imported when the core updates.
			string older = Path.Combine(Directory.GetParent(Application.LocalUserAppDataPath).FullName, "0.9");
			Directory.CreateDirectory(older);
			File.Move(Settings.UserDatasourcePath, Path.Combine(older, "DORVIZAUser.dat"));
			Assert.Equal("import=False copy=False compress=True", flags(plain));
			Assert.False(File.Exists(Path.Combine(older, "DORVIZAUser.dat")));

			File.Move(Settings.UserDatasourcePath, Path.Combine(older, "DORVIZAUser.dat"));
			Assert.Equal("import=True copy=False compress=True", flags(TestData.Configured(true, false)));
			Directory.Delete(older, true);
			File.Delete(Settings.UserDatasourcePath);
			// With neither an older nor a user database, the import setting gives way to a plain
			// template copy.
			Assert.Equal("import=False copy=True compress=False", flags(TestData.Configured(true, false)));
		}

		[Fact]
		public void TheHomePageIsKeptForEachEditionAndUnknownSharesEducations()
		{
			Settings.ProductEdition = ProductEdition.Unknown;
			Settings.HomeDocumentID = 100000003;
			Assert.Equal(100000003, Settings.HomeDocumentID);
			Settings.ProductEdition = ProductEdition.Education;
			// Unknown and Education share one stored home page, so a value set under Unknown is
			// read back under Education, while Professional keeps its own.
			Assert.Equal(100000003, Settings.HomeDocumentID);
			Settings.ProductEdition = ProductEdition.Professional;
			Assert.Equal(100000217, Settings.HomeDocumentID);
			Settings.ProductEdition = ProductEdition.Unknown;
			Settings.HomeDocumentID = 100000001;
		}
	}
}
