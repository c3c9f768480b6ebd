using System.Text.RegularExpressions;

namespace Calvelix.Features.SplitTunneling;

/// <summary>
/// Tells an IP-looking input from a host name; IPAddress.TryParse decides whether it is valid.
/// </summary>
internal static partial class IpRegex
{
    [GeneratedRegex(@"^\d{1,3}(\.\d{1,3}){3}$")]
    internal static partial Regex IpV4Regex();

    [GeneratedRegex(@"^[0-9A-Fa-f]{0,4}(:[0-9A-Fa-f]{0,4}){2,7}(%\w+)?$")]
    internal static partial Regex IpV6Regex();
}
