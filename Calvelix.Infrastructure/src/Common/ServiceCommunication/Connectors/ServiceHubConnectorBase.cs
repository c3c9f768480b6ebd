/*
 * Keeps one hub connection to a named Windows service, tracks its status and raises events when
 * starting, restarting or reconnecting fails. StartConnection and RestartConnectionAsync share one
 * async lock and only connect while the status is Disconnected. Before connecting, the restart
 * path also restarts the service if it is not running. The connection's ConnectionChanged event
 * drives the status. A drop sets Reconnecting, retries a recovery connect only if the service is
 * running, then settles on Connected or Disconnected from the connection's own IsConnected. Each
 * handled change ends by reporting whether the status is Connected through
 * ConnectionStatusChanged.
 */
using System;
using System.Threading.Tasks;
using FluentResults;
using NLog;
using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Communication.Internal.Client.SignalR.EventArguments;
using Calvelix.Infrastructure.Common.ServiceCommunication.Events;
using Calvelix.Infrastructure.Common.ServiceCommunication.Exceptions;
using Calvelix.Infrastructure.Common.ServiceCommunication.Models;
using Calvelix.Infrastructure.Common.ServiceCommunication.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.OperatingSystem;

namespace Calvelix.Infrastructure.Common.ServiceCommunication.Connectors;

public abstract class ServiceHubConnectorBase : IServiceHubConnector, IAsyncDisposable
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IServiceHubConnection _connection;
    private readonly IWindowsServiceProvider _serviceProvider;
    private readonly ServiceConnectorOptions _options;

    /// <summary>
    /// The start lock keeps start and restart from both seeing Disconnected and connecting twice,
    /// while the reconnection lock makes connection-change handling run one at a time.
    /// </summary>
    private readonly AsyncLock _connectionStartLock;
    private readonly AsyncLock _reconnectionLock;

    protected ServiceHubConnectorBase(
        IServiceHubConnection connection,
        IWindowsServiceProvider serviceProvider,
        ServiceConnectorOptions options)
    {
        _connection = connection;
        _serviceProvider = serviceProvider;
        _options = options;

        _connectionStartLock = new AsyncLock();
        _reconnectionLock = new AsyncLock();

        // Subscribing here means status tracking begins as soon as the object is built.
        SubscribeToEvents();
    }

    public event EventHandler<ServiceConnectionFailed> ConnectionRestartFailed;
    public event EventHandler<ServiceConnectionFailed> ConnectionStartFailed;
    public event EventHandler<bool> ConnectionStatusChanged;
    public event EventHandler<ServiceConnectionFailed> ReconnectFailed;

    public ServiceConnectionStatus ConnectionStatus { get; private set; }

    public async ValueTask DisposeAsync()
    {
        // The handler is detached before the connection is disposed, so no further change events
        // reach OnConnectionChanged through this subscription.
        UnsubscribeFromEvents();
        await _connection.DisposeAsync();
    }

    public async Task StartConnection()
    {
        try
        {
            using (await _connectionStartLock.LockAsync())
            {
                // For any status other than Disconnected, such as Connected or Reconnecting, this
                // returns quietly with no event.
                if (!IsDisconnected())
                {
                    return;
                }

                await _connection.Connect(isRecovery: false);
            }
        }
        catch (Exception e)
        {
            // Failures are logged and surfaced as ConnectionStartFailed rather than thrown to the
            // caller.
            _logger.Error(e, "Failed to start connection to " + _options.ServiceName);
            ConnectionStartFailed?.Invoke(this, CreateServiceConnectionFailed(e));
        }
    }

    public bool IsConnected()
    {
        return ConnectionStatus == ServiceConnectionStatus.Connected;
    }

    public bool IsDisconnected()
    {
        return ConnectionStatus == ServiceConnectionStatus.Disconnected;
    }

    public async Task<Result> RestartConnectionAsync()
    {
        try
        {
            using (await _connectionStartLock.LockAsync())
            {
                // Unlike StartConnection, a status other than Disconnected is returned as a failed
                // Result.
                if (!IsDisconnected())
                {
                    return Result.Fail("Connection should be disconnected");
                }

                var service = _serviceProvider.GetService(_options.ServiceName);
                if (service == null)
                {
                    return Result.Fail("Service does not exist");
                }

                // Only a service that is not running is restarted and waited on for up to
                // ServiceStartTimeout; a running service goes straight to connecting.
                if (!service.IsRunning)
                {
                    await service.Restart();

                    await service.WaitUntilRunningOrStopped(_options.ServiceStartTimeout);
                }

                await _connection.Connect(isRecovery: false);

                return Result.Ok();
            }
        }
        catch (Exception e)
        {
            // Any exception yields both a ConnectionRestartFailed event and a failed Result that
            // wraps the exception.
            _logger.Error(e, "Failed to restart " + _options.ServiceName);
            ConnectionRestartFailed?.Invoke(this, CreateServiceConnectionFailed(e));
            return Result.Fail(new ExceptionalError(e));
        }
    }

    private void SubscribeToEvents()
    {
        _connection.ConnectionChanged += OnConnectionChanged;
    }

    private void UnsubscribeFromEvents()
    {
        _connection.ConnectionChanged -= OnConnectionChanged;
    }

    private async void OnConnectionChanged(ConnectionChangedArgs change)
    {
        // do not allow any concurrent call to this event
        if (ConnectionStatus == ServiceConnectionStatus.Reconnecting)
        {
            return;
        }

        // Changes that pass the Reconnecting check still wait here and are handled one at a time.
        using var _ = await _reconnectionLock.LockAsync();

        if (change.IsConnected)
        {
            ConnectionStatus = ServiceConnectionStatus.Connected;
        }
        else
        {
            // Setting Reconnecting before the retries makes changes arriving meanwhile return
            // early at the check above.
            ConnectionStatus = ServiceConnectionStatus.Reconnecting;

            if (_serviceProvider.IsServiceRunning(_options.ServiceName))
            {
                await RetryPolicy.Retry(
                    () => _connection.Connect(isRecovery: true),
                    _options.RetryConnectionCount,
                    OnReconnectError);
            }
            else
            {
                // If the service is not running, no connect is attempted, and a
                // ServiceMissingException goes through the same ReconnectFailed path as retry
                // errors.
                OnReconnectError(new ServiceMissingException($"Service '{_options.ServiceName}' is missing"));
            }

            // just in case
            ConnectionStatus = _connection.IsConnected
                ? ServiceConnectionStatus.Connected
                : ServiceConnectionStatus.Disconnected;
        }

        // This runs on both branches, so failed retries that end in Disconnected are reported as
        // false.
        RaiseConnectionStatusChanged(ConnectionStatus);
    }

    private void RaiseConnectionStatusChanged(ServiceConnectionStatus newStatus)
    {
        ConnectionStatusChanged?.Invoke(this, newStatus == ServiceConnectionStatus.Connected);
    }

    private void OnReconnectError(Exception exception)
    {
        _logger.Error(exception, "Failed to reconnect to " + _options.ServiceName);
        ReconnectFailed?.Invoke(this, CreateServiceConnectionFailed(exception));
    }

    /// <summary>
    /// Pairs the exception with the connection's state as read at the moment of failure.
    /// </summary>
    private ServiceConnectionFailed CreateServiceConnectionFailed(Exception ex)
    {
        return new ServiceConnectionFailed
        {
            ConnectionState = _connection.ServiceConnectionState,
            Exception = ex
        };
    }
}
