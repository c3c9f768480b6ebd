/*
 * Converts a finished file scan into the ManualScanFinished contract, copying each outcome field
 * one to one.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Scanning.Events.Mappers;

public class FileScanCompletedMapper : EventMapper<FileScanCompleted, ManualScanFinished>
{
    /// <summary>
    /// Property names match on both sides, so a field added to either type needs a matching line
    /// here or it is left at its default.
    /// </summary>
    protected override ManualScanFinished MapInternal(FileScanCompleted @event)
    {
        return new ManualScanFinished
        {
            CompletedAt = @event.CompletedAt,
            WasCancelled = @event.WasCancelled,
            FailedToStart = @event.FailedToStart,
            TotalThreatsFound = @event.TotalThreatsFound,
            TotalFilesScanned = @event.TotalFilesScanned,
            TimePassed = @event.TimePassed,
            WasScheduled = @event.WasScheduled,
            FailedToCancel = @event.FailedToCancel,
            IsSystemAction = @event.IsSystemAction,
            ScanId = @event.ScanId,
            ScanPaths = @event.ScanPaths
        };
    }
}
