using System;

namespace Elrora.Licensing
{
	/// <summary>
	/// Specifies that an assembly defines a <see cref="LicenseHelper"/>.
	/// </summary>
	/// <remarks>The <see cref="LicenseHelper.GetHelperForAssembly"/> method uses this attribute to locate and create the helper.</remarks>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true, Inherited=true)]
    public sealed class LicenseHelperAttribute : Attribute
    {
    	private readonly Type _helperType;

		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseHelperAttribute"/> class.
		/// </summary>
		/// <param name="helperType">Specifies the type of the license helper class.</param>
        public LicenseHelperAttribute(Type helperType) {
            // The type is stored unchecked. Whether it derives from LicenseHelper and can be
            // constructed is only found out when GetHelperForAssembly creates it.
            _helperType = helperType;
        }

		/// <summary>
		/// Gets the type of the license helper class.
		/// </summary>
        public Type HelperType {
            get { return _helperType; }
        }
    }
}
