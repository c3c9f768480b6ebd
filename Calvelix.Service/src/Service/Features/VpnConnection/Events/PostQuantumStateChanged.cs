/*
 * Immutable event announcing whether post-quantum security is now enabled.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.VpnConnection.Events;

public record PostQuantumStateChanged : IEvent
{
    public required bool IsPostQuantumSecureEnabled { get; init; }
}
