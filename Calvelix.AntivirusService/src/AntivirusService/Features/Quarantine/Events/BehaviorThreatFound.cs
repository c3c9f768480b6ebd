/*
 * Messaging event whose one required malware name must be set at creation and cannot change.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events;

public record BehaviorThreatFound : IEvent
{
    public required string MalwareName { get; init; }
}
