/*
 * Immutable snapshot of one VPN connection: its id, current state, protocol, location, pause state
 * and how long it has been connected.
 */
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.VpnConnection.Models;

public record VpnConnectionState
{
    public required Guid ConnectionId { get; init; }
    public required VpnState VpnState { get; init; }
    public required VpnProtocol Protocol { get; init; }
    public required Location Location { get; init; }
    public required PauseStates PauseState { get; init; }
    public required TimeSpan ConnectionDuration { get; init; }
}
