/*
 * Mutable profile with a nullable Id that caches optimal locations and the last prefetch time.
 * These start as an empty list and MinValue.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Network;

public class NetworkProfile
{
    public string? Id { get; set; }

    public DateTimeOffset LastLocationPrefetchTime { get; set; } = DateTimeOffset.MinValue;

    public List<Location> OptimalLocations { get; set; } = [];
}
