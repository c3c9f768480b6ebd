/*
 * Message carrying whether the VPN service connection is up.
 */
using Calvelix.Domain;

namespace Calvelix.Infrastructure.ApplicationCommunication.Events;

public record VpnServiceAvailabilityChanged
{
    public required bool IsConnected { get; init; }
}
