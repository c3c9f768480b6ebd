/*
 * Matches only when a WireGuard connection's new state is Disconnected while the web content
 * blocker is enabled; a null state event never matches.
 */
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.ApplyVpnStateChanges;

public class WireguardDisconnectWhenEnabledFlow : IApplyVpnStateChangesWorkflow
{
  public bool HasConditionsForWorkflow(VpnConnectionStateChanged vpnState, WebContentBlockerSettings settings)
  {
    return vpnState != null && vpnState.NewState == VpnState.Disconnected && vpnState.Protocol == VpnProtocol.WireGuard && settings.IsEnabled;
  }
}
