/*
 * Maps the internal scan-start event to its contract form.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Scanning.Events.Mappers;

public class FileScanStartedMapper : EventMapper<FileScanStarted, Contracts.Scanning.Events.FileScanStarted>
{
    /// <summary>
    /// The contract gets only these three values, and any of its other properties keep their
    /// defaults.
    /// </summary>
    protected override Contracts.Scanning.Events.FileScanStarted MapInternal(FileScanStarted @event)
    {
        return new Contracts.Scanning.Events.FileScanStarted
        {
            ScanType = @event.ScanType,
            StartedAt = @event.StartedAt,
            ScheduleId = @event.ScheduleId,
        };
    }
}
