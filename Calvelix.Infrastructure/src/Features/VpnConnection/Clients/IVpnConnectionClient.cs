/*
 * Contract for the VPN connection hub client, driven by request objects for connecting, connecting
 * manually, recovering and disconnecting. It also pauses for a duration, disables a pause, updates
 * the exit location and reads the connection state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Infrastructure.Features.VpnConnection.Clients;

/// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>
public interface IVpnConnectionClient
{
    Task<Result> Connect(VpnConnectRequest request, CancellationToken token = default);
    Task<Result> ConnectManually(VpnConnectManuallyRequest request, CancellationToken token = default);
    /// <summary>
    /// Takes the same VpnConnectRequest type as Connect, so one request shape serves both calls.
    /// </summary>
    Task<Result> RecoverConnection(VpnConnectRequest request, CancellationToken token = default);
    Task Disconnect(VpnDisconnectRequest request, CancellationToken token = default);
    /// <summary>
    /// Pause and DisablePause take no cancellation token and return no Result, unlike the connect
    /// calls.
    /// </summary>
    Task Pause(TimeSpan duration);
    Task DisablePause();
    Task<Result> UpdateExitLocation(Location location);
    Task<Result<VpnConnectionState>> GetVpnConnectionState();
}
