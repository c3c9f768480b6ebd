/*
 * Wraps a service hub connection: it starts the connection only when it is not already connected,
 * stops it on request, and turns its connection-change notifications into availability events. The
 * constructor subscribes to the connection's change event, so each later change raises
 * VpnServiceAvailabilityChanged with the new state, then either ServiceRunning or
 * ServiceNotRunning. IsConnected is read straight from the connection and is not cached here.
 */
using System;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain;
using Calvelix.Infrastructure.Communication.SignalR.Connections;
using Calvelix.Infrastructure.Communication.SignalR.EventArguments;

namespace Calvelix.Infrastructure.ApplicationCommunication.Managers {
    public class VpnHubConnectionManger : IVpnHubConnectionManager, IBackgroundService {
        private readonly IServiceHubConnection _connection;

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public VpnHubConnectionManger(IServiceHubConnection connection) {
            _connection = connection;

            Subscribe();
        }

        public event EventHandler<EventArgs> ServiceNotRunning;
        public event EventHandler<EventArgs> ServiceRunning;
        public bool IsConnected => _connection.IsConnected;
        public event EventHandler<bool> VpnServiceAvailabilityChanged;

        /// <summary>
        /// Returns the connection's state after the start attempt, so a caller gets false if
        /// StartAsync finishes without connecting; a hub that is already connected is not
        /// restarted.
        /// </summary>
        public async Task<bool> StartConnection() {
            if (!IsConnected) {
                await _connection.StartAsync();
            }

            return IsConnected;
        }

        public void StopConnection() {
            _connection.Stop();
        }

        private void Subscribe() {
            _connection.ConnectionChanged += OnConnectionChanged;
        }

        private void OnConnectionChanged(ConnectionChangedArgs adv) {
            // The bool event always fires first, before the running or not-running event for the
            // same change.
            VpnServiceAvailabilityChanged?.Invoke(this, adv.IsConnected);

            if (!adv.IsConnected) {
                ServiceNotRunning?.Invoke(this, EventArgs.Empty);
            } else {
                ServiceRunning?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
