using System.Reflection;
using Ixbeto.DORVIZA.Config;

// Settings keep the user's data under local application data, in Company\Product.
[assembly: AssemblyCompany("Ixbeto")]
[assembly: AssemblyProduct("DORVIZA")]
[assembly: AssemblyTitle("DORVIZA")]
[assembly: AssemblyVersion("1.0.0.0")]
// An upgrade brings in the new core content and keeps the user's own data.
[assembly: ProductConfig(true, false)]
