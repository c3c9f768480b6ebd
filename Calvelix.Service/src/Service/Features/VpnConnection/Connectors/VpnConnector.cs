/*
 * Serializes VPN connect, disconnect, pause and exit-location changes around one active
 * connection, using a connection factory to build connections and an event aggregator to report
 * them. All three public connect entry points go through the private Connect. It builds the
 * connection and then, under the pending lock, cancels any pending or active connection. It then
 * takes the active lock to swap the connection in, publish a created event, disconnect the
 * previous connection and connect the new one. Failures anywhere in that path are published as an
 * error event instead of being thrown.
 */
using NLog;
using Calvelix.Messaging;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.VpnConnection.Factories;
using Calvelix.Service.Features.VpnConnection.Logging;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.ServiceContracts.VPN.Errors;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.Utilities;
using VpnConnectRequest = Calvelix.Service.Features.VpnConnection.Models.VpnConnectRequest;
using VpnConnectManuallyRequest = Calvelix.Service.Features.VpnConnection.Models.VpnConnectManuallyRequest;
using VpnDisconnectRequest = Calvelix.Service.Features.VpnConnection.Models.VpnDisconnectRequest;
using VpnConnectionState = Calvelix.Service.Features.VpnConnection.Models.VpnConnectionState;

namespace Calvelix.Service.Features.VpnConnection.Connectors;

public class VpnConnector : IVpnConnector
{
    private readonly NLog.ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IVpnConnectionFactory _vpnConnectionFactory;
    /// <summary>
    /// Held only briefly, so a newer Connect can cancel an in-flight attempt even while that
    /// attempt still holds the active lock.
    /// </summary>
    private readonly AsyncLock _pendingConnectionLock = new();
    /// <summary>
    /// Serializes connecting, disconnecting, pausing and exit-location updates against each other
    /// so they never interleave on the active connection.
    /// </summary>
    private readonly AsyncLock _activeConnectionLock = new();
    private readonly IEventAggregator _eventAggregator;

    /// <summary>
    /// Most recently created connection; a later Connect cancels it before recording its own.
    /// </summary>
    private IVpnConnection? _pendingConnection;
    private IVpnConnection? _activeConnection;

    public VpnConnector(IVpnConnectionFactory vpnConnectionFactory, IEventAggregator eventAggregator)
    {
        _vpnConnectionFactory = vpnConnectionFactory;
        _eventAggregator = eventAggregator;
    }

    /// <summary>
    /// The connect entry points differ only in which factory method the callback invokes;
    /// everything else is shared.
    /// </summary>
    public async Task Connect(VpnConnectRequest connectRequest)
        => await Connect(
            connectRequest.ConnectionId,
            connectRequest.Protocol,
            connectRequest.Location,
            connectRequest.ConnectionReason,
            connectRequest.ConnectionChangeIntent,
            async () => await _vpnConnectionFactory.CreateVpnConnectionWithLocation(connectRequest));

    public async Task ConnectManually(VpnConnectManuallyRequest connectRequest)
        => await Connect(
            connectRequest.ConnectionId,
            connectRequest.Protocol,
            connectRequest.Location,
            connectRequest.ConnectionReason,
            connectRequest.ConnectionChangeIntent,
            async () => await _vpnConnectionFactory.CreateVpnConnectionWithManualLocation(connectRequest));

    public async Task RecoverConnection(VpnConnectRequest recoverRequest)
        => await Connect(
            recoverRequest.ConnectionId,
            recoverRequest.Protocol,
            recoverRequest.Location,
            recoverRequest.ConnectionReason,
            recoverRequest.ConnectionChangeIntent,
            async () => await _vpnConnectionFactory.RecoverVpnConnectionWithLocation(recoverRequest));

    public async Task UpdateExitLocation(Location exitLocation)
    {
        // Taking the lock waits out any connect or disconnect in progress, so the update reaches
        // the connection that ends up active.
        using var _ = await _activeConnectionLock.LockAsync();

        var connection = _activeConnection;
        if (connection == null)
        {
            return;
        }

        connection.UpdateExitLocation(exitLocation);
    }

    /// <summary>
    /// Reads the field without either lock and returns null when nothing is active.
    /// </summary>
    public VpnConnectionState? GetActiveConnectionState() => _activeConnection?.GetState();

    public async Task DisablePause() => await TogglePause(async connection => await connection.DisablePause());

    public async Task Disconnect(VpnDisconnectRequest disconnectRequest)
    {
        // Cancelling before waiting for the lock interrupts a Connect that currently holds it,
        // instead of waiting for it to finish connecting first.
        _activeConnection?.CancelConnection();

        using var _ = await _activeConnectionLock.LockAsync();
        await DisconnectActiveConnection(disconnectRequest.ConnectionReason, disconnectRequest.ConnectionChangeIntent);
    }

    public async Task Pause(TimeSpan duration) =>
        await TogglePause(async connection => await connection.Pause(duration));

    private async Task Connect(
        Guid connectionId,
        VpnProtocol protocol,
        Location? location,
        ConnectionReason connectionReason,
        ConnectionChangeIntent connectionChangeIntent,
        Func<Task<IVpnConnection>> createConnection)
    {
        // Any exception, including one from the factory, ends up as a published error event;
        // callers never see it.
        try
        {
            _logger.LogSessionStarted(protocol, connectionId);

            // Built outside both locks so a slow factory call does not block other operations.
            var newConnection = await createConnection();

            using (await _pendingConnectionLock.LockAsync())
            {
                // Cancelling both connections makes an attempt that holds the active lock give up
                // sooner, which lets this request acquire that lock.
                _pendingConnection?.CancelConnection();
                _activeConnection?.CancelConnection();
                _pendingConnection = newConnection;
            }

            // Waits until the previous ConnectToNewConnection has finished or aborted after the
            // cancellation above.
            using var _2 = await _activeConnectionLock.LockAsync();
            await ConnectToNewConnection(newConnection, connectionReason, connectionChangeIntent);
        }
        catch (Exception exception)
        {
            await NotifyErrorOccured(connectionId, exception, protocol, location, connectionReason,
                connectionChangeIntent);
        }
    }

    private async Task ConnectToNewConnection(
        IVpnConnection connection,
        ConnectionReason connectionReason,
        ConnectionChangeIntent connectionChangeIntent)
    {
        try
        {
            // The new connection becomes active and is announced before the old one is
            // disconnected.
            var previousConnection = _activeConnection;
            _activeConnection = connection;
            await NotifyConnectionCreated(connection.ConnectionId);

            if (previousConnection != null)
            {
                await previousConnection.Disconnect(connectionReason, connectionChangeIntent);
            }

            await _activeConnection.Connect(connectionReason, connectionChangeIntent);
        }
        catch (OperationCanceledException exception)
        {
            // Cancellation is only logged; the connection stays in _activeConnection, and
            // whichever call caused the cancellation replaces or disconnects it.
            _logger.Error(exception, $"Connection was cancelled. ConnectionId: {connection.ConnectionId}");
        }
        catch (Exception)
        {
            // Other failures tear down the active connection, which is the new one assigned above.
            await DisconnectActiveConnection(connectionReason, connectionChangeIntent);
        }
    }

    /// <summary>
    /// Does nothing when there is no active connection, under the same lock as connect and
    /// disconnect.
    /// </summary>
    private async Task TogglePause(Func<IVpnConnection, Task> func)
    {
        using var _ = await _activeConnectionLock.LockAsync();

        if (_activeConnection is not null)
        {
            await func(_activeConnection);
        }
    }

    private async Task DisconnectActiveConnection(
        ConnectionReason connectionReason,
        ConnectionChangeIntent connectionChangeIntent)
    {
        // The caller must already hold _activeConnectionLock; the field is cleared only after
        // Disconnect returns without throwing.
        if (_activeConnection != null)
        {
            await _activeConnection.Disconnect(connectionReason, connectionChangeIntent);
            _activeConnection = null;
        }
    }

    private async Task NotifyConnectionCreated(Guid connectionId)
        => await _eventAggregator.PublishAsync(
            new VpnConnectionCreated
            {
                ConnectionId = connectionId
            });

    /// <summary>
    /// Error code is always the general unknown code; only the exception message is carried,
    /// together with the request's context.
    /// </summary>
    private async Task NotifyErrorOccured(
        Guid connectionId,
        Exception exception,
        VpnProtocol protocol,
        Location? location,
        ConnectionReason connectionReason,
        ConnectionChangeIntent connectionChangeIntent)
        => await _eventAggregator.PublishAsync(new VpnConnectionErrorOccured
        {
            ConnectionId = connectionId,
            ErrorCode = VpnErrors.General.Unknown,
            ErrorMessage = exception.Message,
            Location = location,
            Protocol = protocol,
            ConnectionReason = connectionReason,
            ConnectionChangeIntent = connectionChangeIntent
        });
}
