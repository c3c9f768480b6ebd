/*
 * Carries a single bool saying whether the user is restricted or all default VPN ports are
 * blocked.
 */
namespace Calvelix.Domain.Resiliency.Events;

public class IsRestrictedOrAreAllPortsBlockedChanged
{
    public IsRestrictedOrAreAllPortsBlockedChanged(bool isRestrictedOrAreAllPortsBlocked)
    {
        IsRestrictedOrAreAllPortsBlocked = isRestrictedOrAreAllPortsBlocked;
    }

    public bool IsRestrictedOrAreAllPortsBlocked { get; }
}
