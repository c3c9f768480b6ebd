/*
 * Maps a removed-scan-exclusion event to its Contracts form, carrying over only the path of the
 * removed file.
 */
using Calvelix.AntivirusService.Contracts.Exclusions.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Exclusions.Events.Mappers
{
    public class ScanExclusionRemovedMapper : EventMapper<ScanExclusionRemoved, Contracts.Exclusions.Events.ScanExclusionRemoved>
    {
        protected override Contracts.Exclusions.Events.ScanExclusionRemoved MapInternal(ScanExclusionRemoved @event)
        {
            // Only FilePath is set here; any other members of the Contracts event stay as its
            // construction leaves them.
            return new Contracts.Exclusions.Events.ScanExclusionRemoved
            {
                FilePath = @event.FilePath
            };
        }
    }
}
