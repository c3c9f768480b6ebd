/*
 * Listener that receives the recent locations from settings as a List of Location values.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Events
{
    public interface IListenRecentLocationsChangedInSettings
    {
        void OnRecentLocationsChangedInSettings(List<Location> recentLocations);
    }
}
