using System;
using System.Management;
using System.Security.Permissions;

namespace Ixbeto.DORVIZA.Config
{
	/// <summary>
	/// This class returns information about the server operating system
	/// </summary>
	[StrongNameIdentityPermission( SecurityAction.LinkDemand, 
		 PublicKey="002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")] 
	public class SystemVersion
	{
		/// <summary>
		/// Results are cached per process after the first successful query; a failed query leaves
		/// the flags false, so the next call tries WMI again.
		/// </summary>
		private static string _os = null;
		private static int _sp = -1;
		private static bool _osChecked = false;
		private static bool _spChecked = false;

		/// <summary>
		/// Returns a string identifying the operating system
		/// </summary>
		/// <returns></returns>
		public static string GetOperatingSystem()
		{
			try
			{
				if (_osChecked)
				{
					return _os;
				}

				ManagementScope scope = new ManagementScope(@"root\cimv2");
				ManagementPath path =
					new ManagementPath("Win32_OperatingSystem");
				ObjectGetOptions options = null;

				ManagementClass management = new ManagementClass(scope,path,options);

				string results = "";
				foreach (ManagementObject obj in management.GetInstances() )
				{
					// Only the part before the first '|' is kept, so a value like
					// "Name|path|partition" is reduced to "Name".
					string osName = obj["Name"].ToString();
					string[] nameArray = osName.Split('|');

					if (nameArray.Length > 0)
					{
						results = nameArray[0];
					}
				}

				// With several instances the last one wins; with none the cached result is an
				// empty string.
				_os = results;

				_osChecked = true;
				return _os;

			}
			catch (Exception) 
			{
				// Any WMI failure yields an empty string, which IsW98 treats as Windows 98 on that
				// platform.
				return "";
			}
		}

		/// <summary>
		/// Returns the Major service pack version.
		/// </summary>
		/// <returns></returns>
		public static int GetServicePack()
		{
			try
			{
				if (_spChecked)
				{
					return _sp;
				}

				ManagementScope scope = new ManagementScope(@"root\cimv2");
				ManagementPath path =
					new ManagementPath("Win32_OperatingSystem");
				ObjectGetOptions options = null;

				ManagementClass management = new ManagementClass(scope,path,options);

				string results = "";
				foreach (ManagementObject obj in management.GetInstances() )
				{
					// Builds "major.minor" only so that the major part can be split back out
					// below; for example "4.0" gives 4.
					results = obj["ServicePackMajorVersion"].ToString() + "." + 
					obj["ServicePackMinorVersion"].ToString();
					
				}
				// With no instances, results stays empty, int.Parse throws and the method returns
				// -1 without caching.
				_sp = int.Parse(results.Split('.')[0]);

				_spChecked = true;

				return _sp;

			}
			catch (Exception) 
			{
				return -1;
			}
		}

		/// <summary>
		/// Checks if installed OS is W98
		/// </summary>
		/// <returns></returns>
		public static bool IsW98()
		{
			// An empty name, from a failed query or no instances, is counted as Windows 98 on the
			// Windows 9x platform only.
			return (GetOperatingSystem().ToLower().IndexOf("windows 98") > -1 ||
				(GetOperatingSystem().ToLower() == "" && Environment.OSVersion.Platform == PlatformID.Win32Windows));
		}

		public static bool IsWME()
		{
			return (GetOperatingSystem().ToLower().IndexOf("windows me") > -1);
		}

		public static bool IsW2KSP4()
		{
			// Only service pack 4 matches; -1 from a failed query never does.
			return (IsW2K() && SystemVersion.GetServicePack() == 4);
		}

		public static bool IsW2K()
		{
			return (GetOperatingSystem().ToLower().IndexOf("windows 2000") > -1);
		}
	}
}
