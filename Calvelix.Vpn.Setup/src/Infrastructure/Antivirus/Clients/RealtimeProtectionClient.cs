/*
 * Controls the antivirus service's real-time (on-access) protection by forwarding each call to the
 * realtime protection hub of an injected hub connection. Queries go through Get with a typed
 * result, and commands go through Invoke with no result. The class holds no state beyond the
 * connection, so its calls need no particular order.
 */
using System;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.Hubs;
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Communication.SignalR.HubConnections.Interfaces;

namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public class RealtimeProtectionClient : IRealtimeProtectionClient
    {
        private readonly IAntivirusHubConnection _antivirusConnection;

        /// <summary>
        /// The connection is stored as given and is not null-checked here.
        /// </summary>
        public RealtimeProtectionClient(IAntivirusHubConnection antivirusConnection)
        {
            _antivirusConnection = antivirusConnection;
        }
        
        public async Task<RealtimeProtectionStatus> GetRealtimeProtectionStatus() =>
            await _antivirusConnection.RealtimeProtectionHub.Get<RealtimeProtectionStatus>(r => r.GetRealtimeProtectionStatus());

        public async Task StartScanning() =>
            await _antivirusConnection.RealtimeProtectionHub.Invoke(r => r.StartOnAccessScanning());

        public async Task StopScanning() =>
            await _antivirusConnection.RealtimeProtectionHub.Invoke(r => r.StopOnAccessScanning());

        /// <summary>
        /// The snooze time is passed through unchanged, null included; this client does no checking
        /// on it.
        /// </summary>
        public async Task Snooze(TimeSpan? snoozeTime) =>
            await _antivirusConnection.RealtimeProtectionHub.Invoke(r => r.SnoozeOnAccessScanning(snoozeTime));

        public async Task<TimeSpan> GetRemainingSnoozeTime() =>
            await _antivirusConnection.RealtimeProtectionHub.Get<TimeSpan>(r => r.GetRemainingSnoozeTime());
    }
}
