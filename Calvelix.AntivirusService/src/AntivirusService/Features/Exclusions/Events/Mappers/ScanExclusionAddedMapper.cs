/*
 * Maps an added-scan-exclusions event to its Contracts form, carrying over only the collection of
 * added exclusions.
 */
using Calvelix.AntivirusService.Contracts.Exclusions.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Exclusions.Events.Mappers
{
    /// <summary>
    /// The target type is written with its Contracts namespace path to keep it apart from the
    /// same-named source event.
    /// </summary>
    public class ScanExclusionAddedMapper : EventMapper<ScanExclusionsAdded, Contracts.Exclusions.Events.ScanExclusionsAdded>
    {
        protected override Contracts.Exclusions.Events.ScanExclusionsAdded MapInternal(ScanExclusionsAdded @event)
        {
            return new Contracts.Exclusions.Events.ScanExclusionsAdded
            {
                AddedExclusions = @event.AddedExclusions
            };
        }
    }
}
