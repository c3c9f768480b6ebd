/*
 * Owns one service hub connection and a synchronous typed proxy for the "ScanHub" hub created on
 * it. The proxy is built in the constructor, before the connection starts, so callers call Connect
 * and check its result before invoking hub methods. Connect returns true at once when already
 * connected, otherwise it starts the connection and reports the state afterwards. Start failures
 * are logged and rethrown. Dispose releases the underlying connection.
 */
using System;
using Calvelix.AntivirusService.Contracts.Hubs;
using Calvelix.Infrastructure.Communication.NamedPipes.Authentication;
using Calvelix.Infrastructure.Communication.NamedPipes.Options;
using Calvelix.Infrastructure.Communication.SignalR.Connections;
using Calvelix.Infrastructure.Communication.SignalR.HubProxies;
using Calvelix.Infrastructure.Communication.SignalR.Options;
using NLog;

namespace TelleRen.WinShell.Services
{
    public class AntivirusConnection : IDisposable
    {
        private readonly ServiceHubConnection _connection;
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        public AntivirusConnection(ConnectionOptions connectionOptions,
                                   NamedPipeAuthenticationOptions authenticationOptions,
                                   IClientConnectionAuthenticator clientConnectionAuthenticator)
        {
            _connection = new ServiceHubConnection(connectionOptions, authenticationOptions, clientConnectionAuthenticator);
            FileScannerHub = CreateFileScannerHub<IScanHubServer, IScanHubClient>("ScanHub");
        }

        public SyncTypedHubProxy<IScanHubServer, IScanHubClient> FileScannerHub { get; }

        public bool Connect()
        {
            if (IsConnected())
            {
                _logger.Info("Already conected to antivirus service");
                return true;
            }

            _logger.Info("Connecting to antivirus service");
            try
            {
                _connection.Start();
                // The state is read again after Start rather than assumed, so Connect returns
                // false if the connection is still down.
                _logger.Info($"Finished connecting to antivirus client. Is connected: {_connection.IsConnected}");

                return IsConnected();
            }
            catch (Exception e)
            {
                _logger.Error(e, $"Failed to connect to antivirus. Is connected: {_connection.IsConnected}");
                // The exception is rethrown, so callers such as AntivirusClient see it instead of
                // a false result.
                throw;
            }
        }

        private SyncTypedHubProxy<TServer, TClient> CreateFileScannerHub<TServer, TClient>(string hubName)
        {
            // Layers a typed wrapper and a synchronous wrapper over the raw proxy named by
            // hubName; AntivirusClient calls Get and Invoke on the result.
            return new SyncTypedHubProxy<TServer, TClient>(new TypedHubProxy<TServer, TClient>(_connection.CreateProxy(hubName)));
        }

        private bool IsConnected()
        {
            return _connection.IsConnected;
        }

        public void Dispose()
        {
            _connection?.Dispose();
        }
    }
}
