using System;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Infrastructure.Features.VpnConnection.Clients;

/// <summary>
/// Sends the app's connect, disconnect and pause requests to the service's VPN connection hub.
/// Failures come back in the Result; Disconnect, Pause and DisablePause drop it, as their
/// interface returns none. It is also the domain's pause client (IPauseVpnClient).
/// </summary>
public class VpnConnectionClient : IVpnConnectionClient, Calvelix.Domain.VPN.IPauseVpnClient
{
    private readonly IVpnHubConnection _vpnHubConnection;

    public VpnConnectionClient(IVpnHubConnection vpnHubConnection)
    {
        _vpnHubConnection = vpnHubConnection;
    }

    public async Task<Result> Connect(VpnConnectRequest request, CancellationToken token = default)
    {
        return await _vpnHubConnection.VpnConnectionHub.Invoke(h => h.Connect(request), token);
    }

    public async Task<Result> ConnectManually(VpnConnectManuallyRequest request, CancellationToken token = default)
    {
        return await _vpnHubConnection.VpnConnectionHub.Invoke(h => h.ConnectManually(request), token);
    }

    public async Task<Result> RecoverConnection(VpnConnectRequest request, CancellationToken token = default)
    {
        return await _vpnHubConnection.VpnConnectionHub.Invoke(h => h.RecoverConnection(request), token);
    }

    public async Task Disconnect(VpnDisconnectRequest request, CancellationToken token = default)
    {
        await _vpnHubConnection.VpnConnectionHub.Invoke(h => h.Disconnect(request), token);
    }

    public async Task Pause(TimeSpan duration)
    {
        await _vpnHubConnection.VpnConnectionHub.Invoke(h => h.Pause(duration));
    }

    public async Task DisablePause()
    {
        await _vpnHubConnection.VpnConnectionHub.Invoke(h => h.DisablePause());
    }

    public Task EnablePauseAsync(TimeSpan duration) => Pause(duration);

    public Task DisablePauseAsync() => DisablePause();

    /// <summary>
    /// The hub ends a pause early only through DisablePause, which stops the countdown and
    /// reconnects; it takes no force flag, so forcePause is not sent.
    /// </summary>
    public Task CancelPauseAsync(bool forcePause = false) => DisablePause();

    public async Task<Result> UpdateExitLocation(Location location)
    {
        return await _vpnHubConnection.VpnConnectionHub.Invoke(h => h.UpdateExitLocation(location));
    }

    public async Task<Result<VpnConnectionState>> GetVpnConnectionState()
    {
        return await _vpnHubConnection.VpnConnectionHub.Get(h => h.GetVpnConnectionState());
    }
}
