/*
 * Record of three required boolean flags, set once at creation and compared by value.
 */
using System.Net.NetworkInformation;

namespace Calvelix.Domain.Resiliency.Models
{
    public record RestrictedModeStateModel
    {
        public required bool IsDefaultDomainBlocked { get; init; }
        public required bool AreAllDefaultVpnPortsBlocked { get; init; }
        public required bool Is443PortBlocked { get; init; }
    }
}
