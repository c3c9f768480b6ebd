/*
 * Request record for a VPN connection that bundles the protocol, location, DNS hosts,
 * restricted-mode and subscription states with the reason and intent for the change.
 */
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.ServiceContracts.VpnConnection.Models;

public record VpnConnectRequest
{
    public required Guid ConnectionId { get; init; }

    public required VpnProtocol Protocol { get; init; }

    public required Location Location { get; init; }

    /// <summary>
    /// The record's generated equality compares this array by reference, not by its contents.
    /// </summary>
    public required string[] DnsHosts { get; init; }

    public required RestrictedModeState RestrictedModeState { get; init; }

    public required SubscriptionState SubscriptionState { get; init; }

    public required ConnectionReason ConnectionReason { get; init; }

    public required ConnectionChangeIntent ConnectionChangeIntent { get; init; }
}
