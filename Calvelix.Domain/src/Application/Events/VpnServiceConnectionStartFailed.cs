/*
 * Immutable event record that pairs the exception from a failed start with a service connection
 * state.
 */
using Calvelix.Utilities.ServiceState;



namespace Calvelix.Domain.Application.Events;

public record VpnServiceConnectionStartFailed
{
    public required Exception Exception { get; init; }

    public required ServiceConnectionState ConnectionState { get; init; }
}
