namespace Calvelix.Utilities.Cim;

/// <summary>
/// Namespace strings for CIM queries; the antivirus provider passes root\SecurityCenter2 directly
/// instead.
/// </summary>
public static class CimNamespaces
{
    /// <summary>
    /// Legacy namespace <see href="https://learn.microsoft.com/en-us/windows/win32/wmisdk/wmi-namespaces">Learn More</see>
    /// </summary>
    public const string RootCimv2 = @"root\cimv2";

    /// <summary>
    /// Standard namespace <see href="https://learn.microsoft.com/en-us/windows/win32/wmisdk/wmi-namespaces">Learn More</see>
    /// </summary>
    public const string RootStandardCimv2 = @"root\StandardCimv2";
}
