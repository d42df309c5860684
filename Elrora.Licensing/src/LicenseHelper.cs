using System;
using System.Reflection;

namespace Elrora.Licensing
{
	/// <summary>
	/// Defines a derived class that can provide information based on an <see cref="ExtendedLicense"/>.
	/// </summary>
    public abstract class LicenseHelper
    {
    	/// <summary>
    	/// Gets whether the helper can provide support information.
    	/// </summary>
    	public abstract bool ProvidesSupportInfo { get; }
    	
    	/// <summary>
    	/// Gets whether the helper can provide a serial number for the license.
    	/// </summary>
    	public abstract bool ProvidesSerialNumber { get; }
    	
    	/// <summary>
    	/// Gets whether the helper can help isolate settings.
    	/// </summary>
    	public virtual bool ProvidesIsolationHelp => false;

    	/// <summary>
    	/// When overridden in a derived class, returns the serial number for the license.
    	/// </summary>
    	/// <param name="license">The license which provides the customer and a feature identifier</param>
    	/// <returns>A serial number, if possible</returns>
    	public virtual string GetSerialNumber(ExtendedLicense license) => null;
    	
    	/// <summary>
    	/// When overridden in a derived class, returns support information.
    	/// </summary>
    	/// <param name="license">The license which provides the customer and a feature identifier</param>
    	public virtual SupportInfo GetSupportInfo(ExtendedLicense license) => default(SupportInfo);

    	/// <summary>
    	/// When overridden in a derived class, returns an isolation key that is unique to the instance.
    	/// </summary>
    	/// <param name="type">The type of object being isolated.</param>
    	/// <param name="instance">The instance that needs the uniqueness.</param>
    	public virtual string GetIsolationKey(Type type, object instance) => null;

    	/// <summary>
    	/// Gets a <see cref="LicenseHelper"/> for the specified host assembly.
    	/// </summary>
    	/// <param name="hostAssembly">The assembly from which the helper must be retrieved.</param>
    	/// <returns>A <see cref="LicenseHelper"/> instance or <c>Null</c> if no helper is defined in the specified host assembly.</returns>
    	internal static LicenseHelper GetHelperForAssembly(Assembly hostAssembly) {
    		// Declaring more than one LicenseHelperAttribute on the assembly makes this call throw
    		// AmbiguousMatchException instead of choosing one.
    		LicenseHelperAttribute hostedHelperAttr = Attribute.GetCustomAttribute(hostAssembly,
    			typeof(LicenseHelperAttribute), true) as LicenseHelperAttribute;

    		// Null means the assembly declares no helper, so callers must treat null as "no
    		// helper".
    		if (hostedHelperAttr == null) {
    			return null;
    		}

    		// The helper type needs a public parameterless constructor, or this throws. A type
    		// that does not derive from LicenseHelper yields null, which looks the same as
    		// declaring no helper.
    		return Activator.CreateInstance(hostedHelperAttr.HelperType) as LicenseHelper;
    	}
    }
}
