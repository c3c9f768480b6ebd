/*
 * Copies the eight threat fields one by one into the contract ThreatAdded, so any property added
 * to either side must also be added here.
 */
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events.Mappers;

public class ThreatAddedMapper : EventMapper<ThreatAdded, Contracts.Threats.Events.ThreatAdded>
{
    protected override Contracts.Threats.Events.ThreatAdded MapInternal(ThreatAdded @event)
    {
        return new Contracts.Threats.Events.ThreatAdded
        {
            Id = @event.Id,
            Name = @event.Name,
            Path = @event.Path,
            Type = @event.Type,
            FoundTime = @event.FoundTime,
            ScanType = @event.ScanType,
            SizeInBytes = @event.SizeInBytes,
            IsScheduledScan = @event.IsScheduledScan
        };
    }
}
