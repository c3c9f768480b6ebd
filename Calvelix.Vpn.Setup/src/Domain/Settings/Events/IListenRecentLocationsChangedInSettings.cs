/*
 * Synchronous callback contract that hands implementers a mutable List of Location values.
 */
using System.Collections.Generic;
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Events
{
    public interface IListenRecentLocationsChangedInSettings
    {
        void OnRecentLocationsChangedInSettings(List<Location> recentLocations);
    }
}
