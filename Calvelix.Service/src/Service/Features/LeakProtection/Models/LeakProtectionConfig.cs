/*
 * Inputs for leak protection, all required and init-only: whitelisted IPs, DNS IPs, bypasser and
 * reverse-bypasser apps, plus the Dhcp121 address, location IP and VPN protocol.
 */
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.LeakProtection.Models;

public record LeakProtectionConfig
{
    public required string[] WhitelistedBypasserIps { get; init; }
    public required string[] WhitelistedDnsIps { get; init; }
    public required string[] WhitelistedBypasserApps { get; init; }
    public required string[] WhitelistedReverseBypasserApps { get; init; }
    /// <summary>
    /// A single address, unlike the array-valued whitelists above.
    /// </summary>
    public required string Dhcp121WhitelistedIp { get; init; }
    public required string LocationIpAddress { get; init; }
    public required VpnProtocol Protocol { get; init; }
}
