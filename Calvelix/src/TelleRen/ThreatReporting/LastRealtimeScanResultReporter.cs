/*
 * Reports the most recent real-time protection threat, but only once the antivirus service and the
 * antivirus feature are both known to be available. Each event handler updates its own flag and
 * then calls TryReport. TryReport fetches the latest threat from the threat client and passes its
 * found date to the scan result reporter, which schedules the post.
 */
using Caliburn.Micro;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Domain.Features.FeaturesAvailability.Events;
using Calvelix.Infrastructure.Antivirus.Clients;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TelleRen.ThreatReporting
{
    public class LastRealtimeScanResultReporter : IHandle<AntivirusServiceAvailabilityChanged>, IHandle<AvailableFeaturesChanged>
    {
        private readonly IScanResultReporter _scanResultReporter;
        private readonly IThreatClient _threatClient;
        private bool _isAntivirusServiceAvailable;
        private bool _isAntivirusFeatureAvailable;

        public LastRealtimeScanResultReporter(IScanResultReporter scanResultReporter, IThreatClient threatClient)
        {
            _scanResultReporter = scanResultReporter;
            _threatClient = threatClient;
        }

        public async Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
        {
            _isAntivirusServiceAvailable = message.IsAvailable;
            await TryReport();
        }

        public async Task HandleAsync(AvailableFeaturesChanged message, CancellationToken cancellationToken)
        {
            _isAntivirusFeatureAvailable = message.AvailableFeatures.Contains(AvailableFeature.Antivirus);
            await TryReport();
        }

        private async Task TryReport()
        {
            // Both flags start false, so nothing is reported until each event type has arrived
            // with a positive value. After that, every further event of either type fetches and
            // reports again.
            if (!_isAntivirusServiceAvailable || !_isAntivirusFeatureAvailable)
            {
                return;
            }

            var lastThreat = (await _threatClient.GetLatestRealtimeProtectionThreat()).ValueOrDefault;
            // A null here means the client returned no latest threat, so there is nothing to
            // report.
            if(lastThreat == null)
            {
                return;
            }

            _scanResultReporter.ReportRealtimeProtectionThreat(lastThreat.FoundDate);
        }
    }
}
