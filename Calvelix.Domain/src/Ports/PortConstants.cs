/*
 * Collects VPN port numbers as int constants. 51820 and 1194 are the common WireGuard and OpenVPN
 * defaults, and 443 and 80 are the standard HTTPS and HTTP ports.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Domain.Ports;

/// <summary>
/// These attributes silence three named analyzer rules for the class.
/// </summary>
[SuppressMessage("Major Code Smell", "S6648:Use current 'System.Environment.NewLine' property.", Justification = "<Pending>")]
[SuppressMessage("Blocker Code Smell", "S1146:Merge these 'if' statements.", Justification = "<Pending>")]
[SuppressMessage("Minor Code Smell", "S2971:\"Select\" can be converted to \"Cast\"", Justification = "<Pending>")]
public static class PortConstants
{
    public const int WireGuard = 51820;
    public const int OpenVpnUdp = 1194;
    public const int OpenVpnTcp = 1443;
    public const int OpenVpnUdpCrypt = 2433;
    public const int OpenVpnTcpCrypt = 7443;
    public const int OpenVpnTcpAlternative1 = 443;
    public const int OpenVpnTcpAlternative2 = 80;
}
