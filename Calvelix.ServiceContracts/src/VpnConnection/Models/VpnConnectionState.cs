/*
 * Snapshot record combining the VPN state, pause state and connection details, each required at
 * initialization.
 */
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.ServiceContracts.VpnConnection.Models;

public record VpnConnectionState
{
    public required VpnState VpnState { get; init; }

    public required PauseStates PauseState { get; init; }

    public required VpnConnectionDetails ConnectionDetails { get; init; }
}
