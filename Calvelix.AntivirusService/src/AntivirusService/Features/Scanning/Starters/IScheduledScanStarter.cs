using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Features.ScheduledScans;
using Calvelix.AntivirusService.Features.ScheduledScans.Events;
using Calvelix.AntivirusService.Features.ScheduledScans.Models;
using Calvelix.Messaging;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Features.Scanning.Starters;

/// <summary>
/// Contract of ScheduledScanStarter, as its callers use it.
/// </summary>
public interface IScheduledScanStarter
{
    Task EnqueueScheduledScan(ScheduledScanQueueItem item);
    Task StartLatestScheduledScan();
}
