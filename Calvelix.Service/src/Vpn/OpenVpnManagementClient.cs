using System;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Vpn
{
    /// <summary>
    /// One OpenVPN session at a time: starts the process, talks to its management interface, and
    /// reports each status and error.
    /// </summary>
    internal class OpenVpnManagementClient
    {
        readonly OpenVpnManagementMessageCallbackHandlerFactory m_handlerFactory;
        readonly OpenVpnProcessManager m_processManager;
        /// <summary>
        /// Guards m_handler, m_monitor and the process. It is held across awaits, so it is a
        /// SemaphoreSlim rather than a lock statement.
        /// </summary>
        readonly SemaphoreSlim m_sessionLock = new SemaphoreSlim(1, 1);

        OpenVpnManagementMessageCallbackHandler m_handler;
        OpenVpnManagementMonitor m_monitor;
        OpenVpnStatus m_status = new OpenVpnStatus();

        public OpenVpnManagementClient(OpenVpnManagementMessageCallbackHandlerFactory handlerFactory, OpenVpnProcessManager processManager)
        {
            VerifyArgs.NotNull(handlerFactory, nameof(handlerFactory));
            VerifyArgs.NotNull(processManager, nameof(processManager));
            m_handlerFactory = handlerFactory;
            m_processManager = processManager;
        }

        public event EventHandler<OpenVpnStatusChangedEventArgs> StatusChanged;

        public event EventHandler<OpenVpnErrorOccuredEventArgs> ErrorOccured;

        public OpenVpnStatus Status => m_status;

        public async Task ConnectAsync(OpenVpnConnection connection, OpenVpnOptions options, OpenVpnManagementMonitor monitor)
        {
            VerifyArgs.NotNull(connection, nameof(connection));
            VerifyArgs.NotNull(monitor, nameof(monitor));

            // A session still running is ended first.
            await DisconnectAsync().ConfigureAwait(false);

            await m_sessionLock.WaitAsync().ConfigureAwait(false);
            try
            {
                SetStatus(new OpenVpnStatus(OpenVpnState.StartingConnection, connection));
                try
                {
                    var port = m_processManager.Start(connection);
                    var handler = await m_handlerFactory.CreateAsync(connection, options.ManagementHost, port, m_processManager.ProcessId).ConfigureAwait(false);
                    // Status events for this session carry this connection. Error events carry
                    // whatever state is current when they are raised.
                    handler.StateChanged += state => SetStatus(new OpenVpnStatus(state, connection));
                    handler.ErrorOccured += error => ErrorOccured?.Invoke(this, new OpenVpnErrorOccuredEventArgs(error, connection, m_status.State));
                    // Stored before StartAsync, so a failure there still lets EndSessionAsync
                    // dispose the handler.
                    m_handler = handler;
                    m_monitor = monitor;
                    await handler.StartAsync().ConfigureAwait(false);
                }
                catch
                {
                    // On any failure, the process is stopped and a stored handler is disposed,
                    // then the original exception is rethrown.
                    await EndSessionAsync().ConfigureAwait(false);
                    throw;
                }
            }
            finally
            {
                m_sessionLock.Release();
            }
        }

        /// <summary>
        /// Follows the current session until OpenVPN ends it, then reports Disconnected. Cancelling
        /// the token stops only the following.
        /// </summary>
        public async Task GetMonitorTask(CancellationToken token)
        {
            // Copied before the wait, so the end step below can tell whether another session
            // replaced this one meanwhile.
            var handler = m_handler;
            var monitor = m_monitor;
            if (handler == null || monitor == null)
            {
                return;
            }

            await monitor.WatchAsync(handler, token).ConfigureAwait(false);

            await m_sessionLock.WaitAsync().ConfigureAwait(false);
            try
            {
                // Only the watched session is ended. If Disconnect or a new Connect already
                // cleared or replaced m_handler, nothing is stopped.
                if (m_handler == handler)
                {
                    await EndSessionAsync().ConfigureAwait(false);
                }
            }
            finally
            {
                m_sessionLock.Release();
            }
        }

        /// <summary>
        /// Asks OpenVPN to exit and waits for it. No effect without a session.
        /// </summary>
        public async Task DisconnectAsync()
        {
            await m_sessionLock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (m_handler == null)
                {
                    return;
                }

                SetStatus(m_status.Disconnecting());
                try
                {
                    await m_handler.SendAsync("signal SIGTERM").ConfigureAwait(false);
                }
                catch (Exception ex) when (ex is System.IO.IOException || ex is ObjectDisposedException)
                {
                    // The channel is already closed; the process is stopped below.
                }

                await EndSessionAsync().ConfigureAwait(false);
            }
            finally
            {
                m_sessionLock.Release();
            }
        }

        async Task EndSessionAsync()
        {
            m_handler?.Dispose();
            m_handler = null;
            m_monitor = null;
            await m_processManager.StopAsync().ConfigureAwait(false);
            if (m_status.HasConnectionValue)
            {
                SetStatus(m_status.Disconnected());
            }
        }

        /// <summary>
        /// Raised synchronously, sometimes while m_sessionLock is held. A subscriber that calls
        /// Connect or Disconnect from here would wait on that lock.
        /// </summary>
        void SetStatus(OpenVpnStatus status)
        {
            m_status = status;
            StatusChanged?.Invoke(this, new OpenVpnStatusChangedEventArgs(status));
        }
    }
}
