/*
 * Immutable description of a requested VPN connection: its connection id, protocol, location and
 * DNS hosts, plus the restricted-mode, subscription, reason and intent context. Every property
 * must be set when the record is created.
 */
using System;

using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Models;

public record VpnConnectRequest
{
    public required Guid ConnectionId { get; init; }
    public required VpnProtocol Protocol { get; init; }
    public required Location Location { get; init; }
    public required String[] DnsHosts { get; init; }
    public required RestrictedModeState RestrictedModeState { get; init; }
    public required SubscriptionState SubscriptionState { get; init; }
    public required ConnectionReason ConnectionReason { get; init; }
    public required ConnectionChangeIntent ConnectionChangeIntent { get; init; }
}
