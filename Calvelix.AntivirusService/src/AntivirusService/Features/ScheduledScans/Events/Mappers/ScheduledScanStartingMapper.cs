/*
 * Maps the internal starting-soon event for a scheduled scan onto its contract form, carrying the
 * scan's id, its type and the missed flag.
 */
using Calvelix.AntivirusService.Messaging;
using ContractsEvents = Calvelix.AntivirusService.Contracts.ScheduledScans.Events;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events.Mappers;

public class ScheduledScanStartingMapper
    : EventMapper<ScheduledScanStartingSoon, ContractsEvents.ScheduledScanStartingSoon>
{
    protected override ContractsEvents.ScheduledScanStartingSoon MapInternal(ScheduledScanStartingSoon @event)
    {
        // The property names differ between the two shapes: Id becomes ScanId and Type becomes
        // ScanType. Renaming a property on either side means updating this mapping.
        return new ContractsEvents.ScheduledScanStartingSoon
        {
            ScanId = @event.Id,
            ScanType = @event.Type,
            IsMissed = @event.IsMissed,
        };
    }
}
