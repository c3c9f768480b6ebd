/*
 * Maps the internal event that marks scheduled scans as initialized onto its contract form.
 */
using Calvelix.AntivirusService.Messaging;
using ContractsEvents = Calvelix.AntivirusService.Contracts.ScheduledScans.Events;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events.Mappers;

public class ScheduledScansInitializedMapper
    : EventMapper<ScheduledScansInitialized, ContractsEvents.ScheduledScansInitialized>
{
    protected override ContractsEvents.ScheduledScansInitialized MapInternal(ScheduledScansInitialized @event)
    {
        // Neither event has a payload, so the input is never read and a new empty contract object
        // is returned.
        return new ContractsEvents.ScheduledScansInitialized();
    }
}
