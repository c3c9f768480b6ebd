using System.Text.RegularExpressions;

namespace Calvelix.Service.PhantomDevices;

public static partial class NetworkAdapterRegex
{
    /// <summary>
    /// Matches a devcon "findall" line of a WireGuard tunnel adapter, "&lt;instance id&gt; : &lt;name&gt;";
    /// group 1 is the instance id.
    /// </summary>
    [GeneratedRegex(@"^\s*(\S+)\s*:\s*.*WireGuard Tunnel", RegexOptions.Multiline | RegexOptions.IgnoreCase)]
    public static partial Regex WireguardAdapterIdAndNameRegex();
}
