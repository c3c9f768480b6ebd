/*
 * Extends IInitialization with saving and reading optimal locations and reading the last prefetch
 * time as a DateTimeOffset. It also has events for a profile change and for saved locations.
 */
using Calvelix.Domain.Locations;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Domain.Network
{
    public interface INetworkProfileManager : IInitialization
    {
        event Action ProfileChanged;

        event EventHandler OptimalLocationsSaved;

        DateTimeOffset GetLastLocationPrefetchTime();

        Task SaveOptimalLocations(List<Location> locations);

        IEnumerable<Location> GetOptimalLocations();
    }
}
