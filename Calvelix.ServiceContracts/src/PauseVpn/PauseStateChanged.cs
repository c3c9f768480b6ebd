/*
 * Event record implementing IEvent that carries one required PauseStates value, set once at
 * initialization.
 */
using Calvelix.Messaging;

namespace Calvelix.ServiceContracts.PauseVpn;

public record PauseStateChanged : IEvent
{
    public required PauseStates State { get; init; }
}
