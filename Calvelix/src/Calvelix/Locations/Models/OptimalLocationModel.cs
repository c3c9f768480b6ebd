/*
 * Snapshots a Location's optimal type and resolved flag at construction; later changes to that
 * Location are not reflected in these two properties.
 */
namespace Calvelix.Locations.Models;

using Caliburn.Micro;
using Domain.Locations;

public class OptimalLocationModel : PropertyChangedBase
{
    public OptimalLocationModel(Location location)
    {
        Location = location;
        OptimalType = location.OptimalType;
        IsResolved = location.IsResolved;
    }

    public Location Location { get; }

    public OptimalLocationType OptimalType { get; }

    public bool IsResolved { get; }
}
