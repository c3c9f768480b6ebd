/*
 * Event record carrying a required double countdown value, named in seconds, set once at
 * initialization.
 */
using Calvelix.Messaging;

namespace Calvelix.ServiceContracts.PauseVpn;

public record PauseVpnCountdownUpdated : IEvent
{
    public required double CountdownInSeconds { get; init; }
}
