using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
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
			Settings.CopyStylesheets(ExePath);
			MethodologyController.ResetDatasources();
		}

		public static string Html(Document doc)
		{
			return Encoding.UTF8.GetString(doc.Content);
		}

		/// <summary>
		/// An assembly that carries the given ProductConfig, as the program does.
		/// </summary>
		public static Assembly Configured(bool updateCore, bool forceTemplateData)
		{
			AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Configured" + Guid.NewGuid().ToString("N")), AssemblyBuilderAccess.Run);
			assembly.SetCustomAttribute(new CustomAttributeBuilder(typeof(ProductConfigAttribute).GetConstructor(new[] { typeof(bool), typeof(bool) }),
				new object[] { updateCore, forceTemplateData }));
			return assembly;
		}

		public static string TempFile(string name)
		{
			string dir = Path.Combine(Home, "tmp", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return Path.Combine(dir, name);
		}
	}
}
