using System;
using System.IO;
using System.Text;
using Ixbeto.DORVIZA;
using Ixbeto.DORVIZA.Config;
using Xunit;

// Settings, Access and the controllers keep static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DORVIZA.Tests
{
	/// <summary>
	/// Points local application data at a fresh folder before Settings is first used, and gives each
	/// test a fresh user database copied from the template, as the first run does.
	/// </summary>
	internal static class TestData
	{
		public static readonly string Home = Path.Combine(Path.GetTempPath(), "dorviza-tests-" + Guid.NewGuid().ToString("N"));

		public static string ExePath
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DORVIZA.exe"); }
		}

		static TestData()
		{
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Home);
		}

		public static void Fresh()
		{
			bool import, copy, compress;
			Settings.SetFirstRun(ExePath, typeof(TestData).Assembly, out import, out copy, out compress);
			Settings.ProductEdition = ProductEdition.Enterprise;
			Settings.DefaultMethodologyID = 25;
			Settings.SystemMethodologyID = 20;
			Settings.HiddenMethodologies = "0,20";
			Settings.CopyTemplateDB();
			if (Directory.Exists(Settings.UserHtmlResourcesPath))
				Directory.Delete(Settings.UserHtmlResourcesPath, true);
			Directory.CreateDirectory(Settings.UserHtmlResourcesPath);
			MethodologyController.ResetDatasources();
		}

		public static string Html(Document doc)
		{
			return Encoding.UTF8.GetString(doc.Content);
		}

		public static string TempFile(string name)
		{
			string dir = Path.Combine(Home, "tmp", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return Path.Combine(dir, name);
		}
	}
}
