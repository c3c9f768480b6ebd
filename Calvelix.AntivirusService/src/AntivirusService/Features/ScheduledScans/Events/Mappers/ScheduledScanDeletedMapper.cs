/*
 * Converts the internal scheduled-scan deletion event into its contract counterpart, which carries
 * only the scan type.
 */
using Calvelix.AntivirusService.Messaging;
using ContractsEvents = Calvelix.AntivirusService.Contracts.ScheduledScans.Events;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events.Mappers;

public class ScheduledScanDeletedMapper : EventMapper<ScheduledScanDeleted, ContractsEvents.ScheduledScanDeleted>
{
    protected override ContractsEvents.ScheduledScanDeleted MapInternal(ScheduledScanDeleted @event)
    {
        // The internal event holds no scan id, so the type is the only data passed on.
        return new ContractsEvents.ScheduledScanDeleted { Type = @event.Type };
    }
}
