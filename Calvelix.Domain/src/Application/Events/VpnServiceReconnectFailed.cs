/*
 * Record pairing the exception with the service connection state when a VPN service reconnect
 * fails.
 */
using System;
using Calvelix.Utilities.ServiceState;

namespace Calvelix.Domain.Application.Events;

public record VpnServiceReconnectFailed
{
    public required Exception Exception { get; init; }
    public required ServiceConnectionState ConnectionState { get; init; }
}
