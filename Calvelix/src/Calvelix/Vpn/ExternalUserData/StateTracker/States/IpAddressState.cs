/*
 * Tracked state for the external IP address, whether it is secured, its status and its ISP. Every
 * member is required, and as a record it compares by value.
 */
using Calvelix.Common.StateTracking;

namespace Calvelix.Vpn.ExternalUserData.StateTracker.States;

public record IpAddressState : IState
{
    public required string IpAddress { get; init; }

    public required bool IsSecured { get; init; }

    public required IpAddressStatus Status { get; init; }

    public required string Isp { get; init; }
}
