/*
 * Relays quarantine activity from an IQuarantiner onto the event aggregator. The constructor
 * subscribes to ItemAdded straight away, and each ThreatFileQuarantined it receives is turned into
 * a ThreatMovedToQuarantine, with OriginalPath becoming FilePath, and handed to the base class's
 * PublishAndForget without being awaited.
 */
using TelleRen.Core.Contracts.Quarantine;
using TelleRen.Core.Contracts.Quarantine.Events;
using Calvelix.AntivirusService.Messaging;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events;

public class QuarantineEventsPublisher : AntivirusEventsPublisherBase
{
    public QuarantineEventsPublisher(IEventAggregator eventAggregator, IQuarantiner quarantiner)
        : base(eventAggregator)
    {
        SubscribeToEvents(quarantiner);
    }

    private void SubscribeToEvents(IQuarantiner quarantiner)
    {
        quarantiner.ItemAdded += 
            (_, e) => PublishAndForget(MapToEvent(e));
    }

    private static ThreatMovedToQuarantine MapToEvent(ThreatFileQuarantined threatFileQuarantined)
    {
        return new ThreatMovedToQuarantine(
            threatFileQuarantined.Id,
            threatFileQuarantined.OriginalPath,
            threatFileQuarantined.Sha256
        );
    }
}
