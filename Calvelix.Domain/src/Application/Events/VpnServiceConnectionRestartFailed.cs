/*
 * Immutable event record that pairs the exception from a failed restart with a service connection
 * state.
 */
using Calvelix.Utilities.ServiceState;



namespace Calvelix.Domain.Application.Events;

public record VpnServiceConnectionRestartFailed
{
    public required Exception Exception { get; init; }

    public required ServiceConnectionState ConnectionState { get; init; }
}
