/*
 * Immutable event record giving a session's VPN state and whether the connection was manual; every
 * member must be set.
 */
using System;

namespace Calvelix.Domain.VPN.Events;

public record VpnStateSynchronized
{
    public required Guid                  SessionId          { get; init; }
    public required VpnState              VpnState           { get; init; }
    public required bool                  IsManualConnection { get; init; }
}
