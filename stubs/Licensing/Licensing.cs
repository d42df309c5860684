// Stand-in for the licence engine of the licensing library (a licence service that can't be had
// here): ExtendedLicense, its LicenseProvider and SupportInfo, with only the members the program
// calls. The provider always refuses and ShowRegistrationForm always returns false: no key, date,
// setting or start grants a licence. No program code makes an ExtendedLicense.
using System;
using System.ComponentModel;

namespace Elrora.Licensing
{
	public struct SupportInfo
	{
	}

	public class ExtendedLicense : License
	{
		private readonly string _licenseKey;
		private readonly bool _isTrial;
		private readonly string _user;
		private readonly string _organization;
		private readonly string _serialNumber;

		public ExtendedLicense(string licenseKey, bool isTrial, string user, string organization, string serialNumber)
		{
			_licenseKey = licenseKey;
			_isTrial = isTrial;
			_user = user;
			_organization = organization;
			_serialNumber = serialNumber;
		}

		public override string LicenseKey
		{
			get { return _licenseKey; }
		}

		public bool IsTrial
		{
			get { return _isTrial; }
		}

		public string User
		{
			get { return _user; }
		}

		public string Organization
		{
			get { return _organization; }
		}

		public string SerialNumber
		{
			get { return _serialNumber; }
		}

		/// <summary>
		/// Registration goes through the licence service, which refuses here.
		/// </summary>
		public bool ShowRegistrationForm()
		{
			return false;
		}

		public override void Dispose()
		{
		}
	}

	public class ExtendedLicenseProvider : LicenseProvider
	{
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			throw new LicenseException(type, instance, "The licence for this copy of DORVIZA was refused.");
		}
	}
}
