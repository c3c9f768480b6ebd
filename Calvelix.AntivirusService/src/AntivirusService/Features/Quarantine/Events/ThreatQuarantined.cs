/*
 * Links an integer threat id to a string quarantine item id.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events;

public class ThreatQuarantined(int threatId, string quarantineId) : IEvent
{
    public int ThreatId { get; } = threatId;

    public string QuarantineId { get; } = quarantineId;
}
