/*
 * Maps the internal event that marks scheduled scans as migrated onto its contract form.
 */
using Calvelix.AntivirusService.Messaging;
using ContractsEvents = Calvelix.AntivirusService.Contracts.ScheduledScans.Events;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events.Mappers;

public class ScheduledScansMigratedMapper : EventMapper<ScheduledScansMigrated, ContractsEvents.ScheduledScansMigrated>
{
    protected override ContractsEvents.ScheduledScansMigrated MapInternal(ScheduledScansMigrated @event)
    {
        // Neither event carries data, so the input is ignored and a new empty instance is
        // returned.
        return new ContractsEvents.ScheduledScansMigrated();
    }
}
