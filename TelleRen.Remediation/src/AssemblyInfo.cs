using System.Reflection;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following 
// set of attributes. You can check the CommonAssemblyInfo.cs for common attributes.
[assembly: AssemblyTitle("TelleRen.Remediation")]
[assembly: AssemblyCopyright("Copyright ©  2018")]

// Setting GUID for this Component (Would allow COM interop to this DLL)
[assembly: Guid("e3be1a4f-9a8c-44ae-85e6-de8f0f7a6fa0")]

// Visible to COM (false makes all other managed types not visible)
[assembly: ComVisible(false)]
