/*
 * Event carrying two counts, files scanned and websites blocked; both must be set at creation.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Events;

public class ProtectionStatisticsReportChanged : IEvent
{
    public required long TotalFilesScanned { get; init; }
    public required long TotalWebsitesBlocked { get; init; }
}
