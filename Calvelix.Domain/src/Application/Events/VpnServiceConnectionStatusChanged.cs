/*
 * Event record that carries a VPN service's new connection status, which must be set when the
 * record is created.
 */
using Calvelix.Domain.Application.Models;

namespace Calvelix.Domain.Application.Events;

public record VpnServiceConnectionStatusChanged
{
    public required ServiceConnectionStatus Status { get; init; }
}
