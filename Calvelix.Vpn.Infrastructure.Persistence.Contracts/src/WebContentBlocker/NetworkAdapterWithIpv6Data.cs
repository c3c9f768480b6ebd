/*
 * Immutable record of whether IPv6 is enabled on the adapter with this id.
 */
using System;

namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

public record NetworkAdapterWithIpv6Data
{
    public required Guid NetworkAdapterId { get; init; }
    public required bool IsIpv6Enabled {  get; init; }
}
