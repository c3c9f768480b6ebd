/*
 * Measures latency to a named connection through a LatencySocket, running the socket call on the
 * thread pool. Network and VPN state arrive as Caliburn event messages and are kept in two flags.
 * While offline, or while the VPN is in any state other than Disconnected, the measurement is
 * skipped and returns 0. The one exception is when the caller sets isFastestLocationWithCity.
 */
using System;
using System.Collections.Concurrent;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Utilities;
using Calvelix.Utilities.Windows;
using Calvelix.Infrastructure.Networking;
using Calvelix.Infrastructure.SpeedTest.Sockets;
using Caliburn.Micro;

namespace Calvelix.Infrastructure.Locations
{
    public class LocationMetrics : ILocationMetrics, IHandle<NetworkAvailabilityChanged>, IHandle<VpnStateChanged>
    {
        private readonly LatencySocket _latencySocket;
        /// <summary>
        /// Starts false. Until a NetworkAvailabilityChanged message arrives, ordinary callers get 0
        /// latency.
        /// </summary>
        private bool _isOnline;
        /// <summary>
        /// Starts true, so the VPN is treated as disconnected until a VpnStateChanged message says
        /// otherwise.
        /// </summary>
        private bool _isDisconnected = true;

        public LocationMetrics(LatencySocket latencySocket)
        {
            _latencySocket = latencySocket;
        }

        public Task HandleAsync(NetworkAvailabilityChanged message, CancellationToken cancellationToken)
        {
            _isOnline = message.IsAvailable;
            return Task.CompletedTask;
        }

        public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // Any state other than Disconnected, including an in-progress connection, counts as
            // not disconnected.
            _isDisconnected = message.State == VpnState.Disconnected;
            return Task.CompletedTask;
        }

        public async Task<long> GetLatencyAsync(
            string connectionName,
            CancellationToken token,
            bool isFastestLocationWithCity = false
        )
        {
            // Example: online with the VPN connected gives 0 for a normal call. With
            // isFastestLocationWithCity set, the latency is still measured.
            if (!_isOnline || !_isDisconnected)
            {
                if (!isFastestLocationWithCity) return 0;
            }
            // Cancellation is checked before queuing. The token is also given to Task.Run, so a
            // token cancelled at that point keeps the work from starting.
            token.ThrowIfCancellationRequested();
            return await Task.Run(() => _latencySocket.GetLatency(connectionName, token), token);
        }
    }
}
