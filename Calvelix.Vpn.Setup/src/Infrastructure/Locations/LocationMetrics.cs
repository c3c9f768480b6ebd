/*
 * Measures latency to a named connection only while the network is available and the VPN is
 * disconnected, with callbacks keeping both flags current.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Network;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.SpeedTest.Sockets;

namespace Calvelix.Infrastructure.Locations
{
    public class LocationMetrics : ILocationMetrics, IListenVpnStateChange, IListenNetwork
    {
        private readonly LatencySocket _latencySocket;

        private bool _isAvailable;
        /// <summary>
        /// True until a VPN event says otherwise, while _isAvailable stays false until a network
        /// callback sets it.
        /// </summary>
        private bool _isDisconnected = true;

        public LocationMetrics(LatencySocket latencySocket) => _latencySocket = latencySocket;

        public async Task<long> GetLatencyAsync(string connectionName, CancellationToken token)
        {
            // If either flag blocks measurement, 0 is returned instead of a measurement.
            if (!_isAvailable || !_isDisconnected)
                return 0;

            token.ThrowIfCancellationRequested();

            // Runs the blocking socket call on a thread-pool thread.
            var latency = await Task.Run(() => _latencySocket.GetLatency(connectionName, token));
            return latency;
        }

        /// <summary>
        /// Any state other than Disconnected blocks measurement.
        /// </summary>
        public void OnVpnStateChange(VpnStateChangedEventArgs args) => _isDisconnected = args.State == VpnState.Disconnected;

        public void OnNetworkStatusChange(bool isAvailable, bool isReconnect) => _isAvailable = isAvailable;
    }
}
