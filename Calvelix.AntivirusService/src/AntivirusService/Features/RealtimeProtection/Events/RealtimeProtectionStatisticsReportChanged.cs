/*
 * Event carrying the total count of files scanned by realtime protection, set once at construction
 * and read-only afterwards.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Events;

public class RealtimeProtectionStatisticsReportChanged : IEvent
{
    public RealtimeProtectionStatisticsReportChanged(int totalFilesScanned)
    {
        TotalFilesScanned = totalFilesScanned;
    }

    public int TotalFilesScanned { get; }
}
