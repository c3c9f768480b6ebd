/*
 * Manages the lifetime of one OpenVPN session: a management client does the connecting and
 * disconnecting, and a background monitor task watches the session while it is up. Status and
 * error events are passed straight through to that client. Connect and Disconnect both stop any
 * running monitor before they touch the client. Socket, Win32 and IO failures are wrapped in
 * OpenVpnException, and any other exception passes through unchanged.
 */
using System;
using System.IO;
using System.Threading.Tasks;


using ComponentModelWin32Exception = System.ComponentModel.Win32Exception;
using SocketException = System.Net.Sockets.SocketException;

namespace Calvelix.Vpn
{
    public class OpenVpnConnectionManager
    {
        readonly OpenVpnOptions m_options;
        readonly OpenVpnManagementClient m_managementClient;
        readonly OpenVpnManagementMonitor m_managementMonitor;
        readonly OpenVpnMonitorCancellation m_monitorCancellation;

        /// <summary>
        /// Null while no monitor is running; StopMonitor sets it back to null after the task
        /// finishes.
        /// </summary>
        Task m_monitorTask;

        /// <summary>
        /// Passes null as the second argument of the process manager. Most of the real wiring
        /// happens in the internal constructor, which can also take other factories.
        /// </summary>
        public OpenVpnConnectionManager(OpenVpnOptions openVpnOptions) : this(openVpnOptions, new OpenVpnProcessManager(openVpnOptions, null), new OpenVpnManagementClientFactory(new WinProcessManager())){}

        internal OpenVpnConnectionManager(OpenVpnOptions options, OpenVpnProcessManager processManager, IOpenVpnManagementClientFactory clientFactory)
        {
            m_options = options;

            var callbackHandlerOptions = new OpenVpnManagementMessageCallbackHandlerOptions();
            var callbackHandlerFactory = new OpenVpnManagementMessageCallbackHandlerFactory(clientFactory, callbackHandlerOptions);

            // The same process manager given to the constructor is passed on here to the client.
            m_managementClient = new OpenVpnManagementClient(callbackHandlerFactory, processManager);
            m_managementMonitor = new OpenVpnManagementMonitor();
            m_monitorCancellation = new OpenVpnMonitorCancellation();
        }

        /// <summary>
        /// Adding or removing a handler goes straight to the client's event, so handlers are
        /// attached to the client and not to this object.
        /// </summary>
        public event EventHandler<OpenVpnStatusChangedEventArgs> StatusChanged
        {
            add => m_managementClient.StatusChanged += value;
            remove => m_managementClient.StatusChanged -= value;
        }

        public event EventHandler<OpenVpnErrorOccuredEventArgs> ErrorOccured
        {
            add => m_managementClient.ErrorOccured += value;
            remove => m_managementClient.ErrorOccured -= value;
        }

        public OpenVpnStatus VpnStatus => m_managementClient.Status;

        public async Task Connect(OpenVpnConnection connection)
        {
            VerifyArgs.NotNull(connection, nameof(connection));

            // Throws unless the file's attributes are exactly Offline, Temporary and Hidden
            // together, with no other flag set. A missing file makes GetAttributes throw before
            // this comparison.
            if (File.GetAttributes(connection.OpenVpnConfigPath) != (FileAttributes.Offline | FileAttributes.Temporary | FileAttributes.Hidden))
            {
                throw new OpenVpnException(nameof(File.GetAttributes));
            }

            // Stops any monitor from an earlier Connect so that two monitor tasks never run at
            // once.
            await StopMonitor().ConfigureAwait(false);

            try
            {
                await m_managementClient.ConnectAsync(connection, m_options, m_managementMonitor).ConfigureAwait(false);
            }
            catch (Exception ex) when (IsStartupException(ex))
            {
                // The message is the text "InvalidOperationException", and the original error is
                // kept as the inner exception.
                throw new OpenVpnException(nameof(InvalidOperationException), ex);
            }

            // The token is read after StopMonitor has cancelled the earlier one. Task.Run unwraps
            // the returned task, so m_monitorTask completes when the client's monitor task does.
            var token = m_monitorCancellation.Token;
            m_monitorTask = Task.Run(() =>
            {
                return m_managementClient.GetMonitorTask(token);
            }, token);
        }

        public async Task Disconnect()
        {
            try
            {
                // The monitor is stopped before disconnecting, so it is not still watching while
                // the client disconnects.
                await StopMonitor().ConfigureAwait(false);

                await m_managementClient.DisconnectAsync().ConfigureAwait(false);
            }
            catch (Exception ex) when (IsStartupException(ex))
            {
                throw new OpenVpnException(nameof(InvalidOperationException), ex);
            }
        }

        async Task StopMonitor()
        {
            if (m_monitorTask != null)
            {
                m_monitorCancellation.Cancel();
                try
                {
                    // Awaiting the task lets the monitor finish. Any exception it ends with,
                    // including cancellation, is caught and discarded.
                    await m_monitorTask.ConfigureAwait(false);
                }
                catch (Exception)
                {
                }

                m_monitorTask = null;
            }
        }

        /// <summary>
        /// Only these three types count. Any other exception is rethrown as it is.
        /// </summary>
        static bool IsStartupException(Exception ex)
        {
            return ex is SocketException || ex is ComponentModelWin32Exception || ex is IOException;
        }
    }
}
