/*
 * Supplies the current VPN connection state through one asynchronous query.
 */
using Calvelix.Service.Features.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Providers;

public interface IVpnConnectionStateProvider
{
    Task<VpnConnectionState> GetVpnConnectionState();
}
