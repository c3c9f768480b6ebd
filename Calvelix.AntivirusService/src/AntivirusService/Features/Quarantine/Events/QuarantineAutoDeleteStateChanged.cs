/*
 * Immutable on/off state of auto-delete; StartedAt is null when published by Stop.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events;

public class QuarantineAutoDeleteStateChanged(
    bool isOn,
    DateTime? startedAt
    ) 
    : IEvent
{
    public bool IsOn { get; } = isOn;

    public DateTime? StartedAt { get; } = startedAt;
}
