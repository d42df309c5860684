/*
 * Each test runs part of the program's start-up against freshly reset data: the private Main entry
 * point called by reflection, PrepareData for a first run, an older database and a client install,
 * naming the user's own methodology, the error dialog, and the external browser launcher. Message
 * boxes and dialogs are answered by handlers registered with Ui.WhenShown before the call that
 * shows them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DORVIZA;
using Elrora.Licensing.UI;
using Ixbeto.DORVIZA;
using Ixbeto.DORVIZA.Config;
using Ixbeto.DORVIZA.Data;
using Ixbeto.DORVIZA.UI;
using Xunit;

namespace DORVIZA.Tests
{
	/// <summary>
	/// The start's rules, errors shown to the user, and web links handed to the browser.
	/// </summary>
	public class StartTests
	{
		public StartTests()
		{
			TestData.Fresh();
		}

		[Fact]
		public void WithTheLicenceRefusedTheStartSaysSoAndEndsBeforeTouchingTheData()
		{
			Settings.IsFirstRun = true;
			string refusal = null;
			// The message box is matched by its type name, and its private field msgbox_text is
			// read to get the text shown.
			Ui.WhenShown(delegate(Form form) { return form.GetType().Name == "MessageBoxForm"; }, delegate(Form form)
			{
				refusal = (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
				form.DialogResult = DialogResult.OK;
			});
			// Main is non-public and static, so it is invoked by reflection.
			typeof(App).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			// Main subscribes application_ThreadException. An equal delegate to the same static
			// method unsubscribes it, so the handler is not left registered for later tests.
			Application.ThreadException -= (ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(ThreadExceptionEventHandler),
				typeof(App).GetMethod("application_ThreadException", BindingFlags.NonPublic | BindingFlags.Static));
			Assert.Equal("The licence for this copy of DORVIZA was refused.", refusal);
			// IsFirstRun is still set and no main layout form is open, so the start ended before
			// any first-run work.
			Assert.True(Settings.IsFirstRun);
			foreach (Form form in Application.OpenForms)
				Assert.IsNotType<MainLayoutPro>(form);
		}

		[Fact]
		public void AFirstRunCopiesTheTemplateAndAnOlderDatabaseIsUpdatedCompressedAndGivenTheNewCore()
		{
			// With the user database and the stylesheet deleted, PrepareData must lay both down
			// again from the template.
			File.Delete(Settings.UserDatasourcePath);
			File.Delete(Settings.ViewDefaultStylesheet);
			App.PrepareData(TestData.ExePath, typeof(TestData).Assembly);
			Assert.Equal(ProductEdition.Enterprise, Settings.ProductEdition);
			Assert.True(File.Exists(Settings.ViewDefaultStylesheet));
			Assert.True(DocumentController.DocumentExists(100000001, true));

			// The table and column dropped here make the database look older. It is then moved to
			// a sibling version folder "0.8", where PrepareData finds it and updates it.
			Access.ExecuteNonQuery("DROP TABLE DatabaseVersion");
			Access.ExecuteNonQuery("ALTER TABLE Methodology DROP COLUMN DocumentID");
			string older = Path.Combine(Directory.GetParent(Application.LocalUserAppDataPath).FullName, "0.8");
			Directory.CreateDirectory(older);
			File.Move(Settings.UserDatasourcePath, Path.Combine(older, "DORVIZAUser.dat"));
			App.PrepareData(TestData.ExePath, TestData.Configured(true, false));

			Assert.False(DatabaseUpdateController.IsDatabaseUpdateRequired(true));
			byte[] stored = (byte[])Access.ExecuteScalar("SELECT Content FROM Document WHERE Name = 'Starting Off'", null);
			// The first byte of the stored content is checked to show the content was rewritten
			// compressed.
			Assert.Equal(0x78, stored[0]);
			Assert.Null(MethodologyController.GetMethodology(25, true));
			Assert.Equal(2, MethodologyController.ListCoreMethodologies(true).Count);
			DocumentBase welcome = DocumentController.GetDocumentByName("Welcome.htm", true);
			Assert.Contains("Welcome to DORVIZA", TestData.Html(DocumentController.GetDocument(welcome.ID)));
			// The older-version folder is removed so later runs do not find it.
			Directory.Delete(older, true);
		}

		[Fact]
		public void TheFirstRunNamesACopyOfTheDefaultMethodologyForTheUser()
		{
			Settings.IsFirstRun = true;
			Ui.WhenShown<MyDORVIZADialogue>(delegate(MyDORVIZADialogue naming)
			{
				Ui.Get<TextBox>(naming, "txtMethodologyName").Text = "Team Methods";
				naming.AcceptButton.PerformClick();
			});
			// The naming dialog supplies the name. The new methodology copies six documents, is
			// not core, and clears the first-run flag.
			App.CreateMyMethodology();
			Methodology mine = MethodologyController.GetMethodology(Settings.MyDORVIZA_MethodologyID, true);
			Assert.Equal("Team Methods", mine.Name);
			Assert.False(mine.IsCore);
			Assert.Equal(6, DocumentController.ListForMethodology(mine.ID).Count);
			Assert.False(Settings.IsFirstRun);
			// The copy leaves the program's own database where it was.
			Assert.Equal(Settings.Datasource, Access.ConnectionString);
		}

		[Fact]
		public void AnErrorIsShownWithItsDetails()
		{
			string detail = null;
			Ui.WhenShown<ErrorDisplay>(delegate(ErrorDisplay error)
			{
				detail = Ui.Get<AutoSizeLabel>(error, "lblErrorDetail").Text;
				error.Close();
			});
			ErrorDisplay.ShowError(new InvalidOperationException("The disk is full"));
			// The detail label contains the exception type and message, in the form
			// Exception.ToString gives.
			Assert.Contains("System.InvalidOperationException: The disk is full", detail);
		}

		[Fact]
		public void AWebAddressIsHandedToTheBrowser()
		{
			// The launcher executable is found relative to the test output folder and run under
			// mono with the address as its argument.
			string launcher = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../DORVIZA/bin/Debug/BrowserLauncher.exe");
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + launcher + "\" http://www.productsite.example/");
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			Process run = Process.Start(start);
			// Standard output is read to the end before WaitForExit, so the child process cannot
			// block on a full pipe.
			string output = run.StandardOutput.ReadToEnd();
			run.WaitForExit();
			Assert.Equal("Internet Explorer (stand-in) shows http://www.productsite.example/", output.Trim());
		}

		[Fact]
		public void AClientInstallFindsTheSharedDatabaseChosenByItsFile()
		{
			// The shared folder is the one holding a temporary file. A copy of the program
			// database is placed there under the user database's name.
			string shared = Path.GetDirectoryName(TestData.TempFile("DORVIZAUser.dat"));
			File.Copy(Settings.DatasourcePath, Path.Combine(shared, "DORVIZAUser.dat"));
			// An empty DORVIZAClient.dll next to the executable makes PrepareData treat the
			// install as a client and ask for the database location.
			string marker = Path.Combine(Path.GetDirectoryName(TestData.ExePath), "DORVIZAClient.dll");
			string local = Settings.DORVIZAAppDataPath;
			File.WriteAllText(marker, "");
			try
			{
				Ui.WhenShown<DORVIZADatabaseLocator>(delegate(DORVIZADatabaseLocator locator)
				{
					Ui.Get<TextBox>(locator, "txtDatabaseLocation").Text = Path.Combine(shared, "DORVIZAUser.dat");
					Ui.Get<Button>(locator, "btnOK").PerformClick();
				});
				App.PrepareData(TestData.ExePath, typeof(TestData).Assembly);
			}
			finally
			{
				// The marker is removed even if PrepareData throws, so later tests start as a
				// normal install.
				File.Delete(marker);
			}
			Assert.Equal(Path.Combine(shared, "DORVIZAUser.dat"), Settings.UserDatasourcePath);
			Assert.Equal(shared, Settings.DORVIZAAppDataPath);
			Assert.True(DocumentController.DocumentExists(100000001, true));
			// Restores the app data path saved before the test, because PrepareData moved it to
			// the shared folder.
			Settings.SetUpBasePath(local);
		}
	}
}
