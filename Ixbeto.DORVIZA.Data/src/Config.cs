namespace Ixbeto.DORVIZA.Data
{
	using System.Configuration;

	/// <summary>
	/// This class provides the routines that access
	/// the application configuration file
	/// </summary>
	public class Config
	{
		/// <summary>
		/// Gets the value with the given key from the application
		/// configuration file
		/// </summary>
		/// <param name="key">Key to get the value for</param>
		/// <returns>The value of the key, or a null if no 
		/// key exists with that name</returns>
		public static string GetValue(string key)
		{
			// Returns null when the key is missing. This uses the older ConfigurationSettings API,
			// not ConfigurationManager.
			return ConfigurationSettings.AppSettings[key];
		}
	}
}
