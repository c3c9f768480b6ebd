/*
 * Turns the internal event for a scheduled scan that must wait for the running scan to finish into
 * its contract form. The scan id and scan type are copied field for field.
 */
using Calvelix.AntivirusService.Messaging;
using ContractsEvents = Calvelix.AntivirusService.Contracts.ScheduledScans.Events;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events.Mappers;

public class ScheduledScanDelayedUntilCurrentFinishesMapper
    : EventMapper<ScheduledScanDelayedUntilCurrentFinishes, ContractsEvents.ScheduledScanDelayedUntilCurrentFinishes>
{
    protected override ContractsEvents.ScheduledScanDelayedUntilCurrentFinishes MapInternal(
        ScheduledScanDelayedUntilCurrentFinishes @event
    )
    {
        // Only these two values are carried over, so any field added to either event must also be
        // added here.
        return new ContractsEvents.ScheduledScanDelayedUntilCurrentFinishes
        {
            ScanId = @event.ScanId,
            ScanType = @event.ScanType,
        };
    }
}
