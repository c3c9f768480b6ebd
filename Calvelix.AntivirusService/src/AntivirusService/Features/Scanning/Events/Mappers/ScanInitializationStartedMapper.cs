/*
 * Maps the start of scan initialization onto the contract event, copying scan type, schedule id,
 * scan id and start time.
 */
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Scanning.Events.Mappers;

public class ScanInitializationStartedMapper : EventMapper<ScanInitializationStarted, Contracts.Scanning.Events.ScanInitializationStarted>
{
    /// <summary>
    /// The source's IsScheduleMissed feeds the contract's differently named IsMissedSchedule, so
    /// keep both in step when renaming.
    /// </summary>
    protected override Contracts.Scanning.Events.ScanInitializationStarted MapInternal(ScanInitializationStarted @event)
    {
        return new Contracts.Scanning.Events.ScanInitializationStarted
        {
            ScanType = @event.ScanType,
            ScheduleId = @event.ScheduleId,
            IsMissedSchedule = @event.IsScheduleMissed,
            ScanId = @event.ScanId,
            StartedAt = @event.StartedAt
        };
    }
}
