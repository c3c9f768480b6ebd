namespace Calvelix.Utilities.Network.NativeTypes;

/// <summary>
/// https://docs.microsoft.com/en-us/windows/win32/api/iptypes/ns-iptypes-ip_adapter_addresses_lh
/// </summary>
public enum AdapterFamily : uint
{
    /// <summary>
    /// Return only IPv4 addresses.
    /// </summary>
    IpV4 = 2,

    /// <summary>
    /// Return only IPv6 addresses.
    /// </summary>
    IpV6 = 23,

    /// <summary>
    /// Return addresses of both family
    /// </summary>
    Unspecified = 0
}
