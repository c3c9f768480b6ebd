/*
 * Records scan activity in protection history. Completed file scans and scheduled scan state
 * changes are each turned into a persistence details object and passed, with their item type, to
 * the inherited PersistHistoryItem. Scans flagged as system actions are left out, while every
 * scheduled scan state change is recorded. Neither handler reads its cancellation token.
 */
using Calvelix.AntivirusService.Features.ProtectionHistory.Buffering;
using Calvelix.AntivirusService.Features.Scanning.Events;
using Calvelix.AntivirusService.Features.Scanning.Mappers;
using Calvelix.AntivirusService.Features.ScheduledScans.Events;
using TelleRen.Persistence.Contracts.ProtectionHistory.Models;
using TelleRen.Persistence.Contracts.Scanning;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.ProcessManagers;

public class ScanProtectionHistoryPersistenceManager : ProtectionHistoryPersistenceManagerBase, IHandle<FileScanCompleted>, IHandle<ScheduledScanStateChanged>
{
    public ScanProtectionHistoryPersistenceManager(IEventAggregator eventAggregator, IProtectionHistoryItemBuffer protectionHistoryItemBuffer, ITimeProvider timeProvider)
        : base(eventAggregator, protectionHistoryItemBuffer, timeProvider)
    {
    }

    public async Task HandleAsync(FileScanCompleted message, CancellationToken cancellationToken)
    {
        // A scan marked as a system action produces no history item.
        if (message.IsSystemAction)
        {
            return;
        }

        // TotalThreatsFound is explicitly cast to int. The three outcome flags are collapsed into
        // a single ScanState by DetermineScanState.
        var scanCompletedDetails = new ScanCompletedProtectionHistoryDetails
        {
            ScanType = ScanModelMapper.ToPersistence(message.ScanType),
            TotalThreatsFound = (int)message.TotalThreatsFound,
            ScanId = message.ScanId,
            ScanState = DetermineScanState(message.WasCancelled, message.FailedToStart, message.FailedToCancel),
            ScanPaths = message.ScanPaths
        };

        await PersistHistoryItem(ProtectionHistoryItemType.ScanCompleted, scanCompletedDetails);
    }

    public async Task HandleAsync(ScheduledScanStateChanged message, CancellationToken cancellationToken)
    {
        // No filter applies here, so every scheduled scan state change becomes an item, whether it
        // enables or disables the scan.
        var statusChangeDetails = new ScheduledScanStatusChangedProtectionHistoryDetails
        {
            ScheduledScanId = message.ScheduledScanId,
            ScanType = ScanModelMapper.ToPersistence(message.ScanType),
            IsEnabled = message.IsEnabled
        };
        
        await PersistHistoryItem(ProtectionHistoryItemType.ScheduledScanStatusChanged, statusChangeDetails);
    }

    /// <summary>
    /// Flags are checked in a fixed order and the first one set wins. For example, wasCancelled =
    /// true with isFailedToCancel = true yields FailedToCancel, and wasCancelled = true with
    /// isFailedToStart = true yields FailedToStart. Completed is returned only when all three flags
    /// are false.
    /// </summary>
    private static ScanState DetermineScanState(bool wasCancelled, bool isFailedToStart, bool isFailedToCancel)
    {
        if (isFailedToCancel)
        {
            return ScanState.FailedToCancel;
        }
        if (isFailedToStart)
        {
            return ScanState.FailedToStart;
        }
        if (wasCancelled)
        {
            return ScanState.Cancelled;
        }
        return ScanState.Completed;
    }
}
