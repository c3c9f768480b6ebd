using Caliburn.Micro;
using Calvelix.Domain.Locations;
using Calvelix.Locations;
using Calvelix.Locations.Filters;

namespace Calvelix.DedicatedIp.ViewModels;

/// <summary>
/// The dedicated IP section at the head of the general location list: the dedicated IP locations of
/// the shared location list, with their favourites.
/// </summary>
public class DedicatedIpLocationViewModel : PropertyChangedBase
{
    public DedicatedIpLocationViewModel(LocationsList locationsList)
    {
        LocationsGroupFilter = new LocationsGroupFilter(LocationType.DedicatedIp, locationsList);
    }

    public LocationsGroupFilter LocationsGroupFilter { get; }
}
