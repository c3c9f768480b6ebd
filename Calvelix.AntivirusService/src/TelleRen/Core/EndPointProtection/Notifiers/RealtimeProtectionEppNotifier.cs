/*
 * Relays real-time protection events from a connected client to this notifier's own events. The
 * constructor registers OnConnected with the provider. OnConnected subscribes to the client's
 * status, malware and behavior events. Each handler then re-raises its argument unchanged, with
 * the notifier as sender.
 */
using Dalrotia.EndpointProtection;
using TelleRen.Core.EndPointProtection.Connection;
using System;

namespace TelleRen.Core.EndPointProtection.Notifiers
{
    public class RealtimeProtectionEppNotifier: IRealtimeProtectionNotifier
    {
        public event EventHandler<ProtectionStatus> StatusChanged;
        public event EventHandler<RtpScanItem> ThreatFound;
        public event EventHandler<BehaviorDetection> BehaviorThreatFound;

        public RealtimeProtectionEppNotifier(IConnectedClientProvider clientProvider)
        {
            clientProvider.ForRealtimeProtection()
                .OnceConnected(OnConnected);
        }

        private void OnConnected(IRealTimeProtection rtp)
        {
            // Removing before adding keeps one subscription per handler if OnConnected runs again
            // for the same client, so events are not forwarded twice.
            rtp.StatusChanged -= OnStatusChanged;
            rtp.StatusChanged += OnStatusChanged;
            rtp.OnMalwareDetected -= OnThreatFound;
            rtp.OnMalwareDetected += OnThreatFound;
            rtp.OnBehaviorDetection -= OnBehaviorThreatFound;
            rtp.OnBehaviorDetection += OnBehaviorThreatFound;
        }

        private void OnStatusChanged(object sender, ProtectionStatus args) => StatusChanged?.Invoke(this, args);
        private void OnThreatFound(object sender, RtpScanItem args) => ThreatFound?.Invoke(this, args);
        private void OnBehaviorThreatFound(object sender, BehaviorDetection args) => BehaviorThreatFound?.Invoke(this, args);
    }
}
