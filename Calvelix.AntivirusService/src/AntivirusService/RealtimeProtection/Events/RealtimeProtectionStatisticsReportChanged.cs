/*
 * Event carrying a count of scanned files, set once through the constructor and exposed read-only,
 * implementing the IEvent contract from Calvelix.Messaging.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.RealtimeProtection.Events
{
    public class RealtimeProtectionStatisticsReportChanged : IEvent
    {
        private readonly int _totalFilesScanned;

        public RealtimeProtectionStatisticsReportChanged(int totalFilesScanned)
        {
            _totalFilesScanned = totalFilesScanned;
        }

        public int TotalFilesScanned => _totalFilesScanned;
    }
}
