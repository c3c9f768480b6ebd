/*
 * Messaging event that takes a name through its constructor and exposes it read-only, so it never
 * changes afterwards.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events;

public class UnremovableThreatDetected : IEvent
{
    public UnremovableThreatDetected(string name)
    {
        Name = name;
    }

    public string Name { get; }
}
