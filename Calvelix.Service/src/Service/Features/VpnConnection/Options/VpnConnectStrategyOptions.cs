/*
 * Holds the per-protocol attempt counts read from the "vpnConnectStrategyOptions" configuration
 * section. All nine counts are required and init-only, so each must be set when the object is
 * created and cannot change afterwards.
 */
namespace Calvelix.Service.Features.VpnConnection.Options;

public class VpnConnectStrategyOptions
{
    public const string ConfigurationSection = "vpnConnectStrategyOptions";
    public required int WireGuardAttemptCount { get; init; }
    public required int OpenVpnTcpAttemptCount { get; init; }
    public required int OpenVpnUdpAttemptCount { get; init; }
    public required int WhenRestrictedAttemptCount { get; init; }
    
    /// <summary>
    /// A second group split by automatic and manual mode; the manual group has no WireGuard count.
    /// </summary>
    public required int AutomaticWireguardAttemptCount { get; init; }
    public required int AutomaticOpenVpnTcpAttemptCount { get; init; }
    public required int AutomaticOpenVpnUdpAttemptCount { get; init; }
    public required int ManualOpenVpnTcpAttemptCount { get; init; }
    public required int ManualOpenVpnUdpAttemptCount { get; init; }
}
