/*
 * Queries, starts, stops, reads and resets real-time protection through one connected
 * IRealTimeProtection client fetched at construction. The Task<T> methods hand back the lambda's
 * value, so IsOn yields the service's IsActive answer and GetStatistics yields its
 * RtpScanCounters.
 */
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;
using TelleRen.Core.EndPointProtection.Connection;

namespace TelleRen.Core.EndPointProtection.Clients
{
    public class RealtimeProtectionEppClient : IRealtimeProtectionClient
    {
        private readonly ConnectedClient<IRealTimeProtection> _connectedClient;

        public RealtimeProtectionEppClient(IConnectedClientProvider connectedClientProvider)
        {
            _connectedClient = connectedClientProvider.ForRealtimeProtection();
        }

        public Task<bool> IsOn()
        {
            return _connectedClient.Using(c => c.IsActive());
        }

        public Task Start()
        {
            return _connectedClient.Using(c => c.StartProtection());
        }

        public Task Stop()
        {
            return _connectedClient.Using(c => c.StopProtection());
        }

        public Task ResetStatistics()
        {
            // Clears the counters that GetStatistics reports afterwards.
            return _connectedClient.Using(c => c.ResetScanCounters());
        }

        public Task<RtpScanCounters> GetStatistics()
        {
            return _connectedClient.Using(c => c.GetScanCounters());
        }
    }
}
