/*
 * Declares creation of a multi-hop Location from an entry and an exit, changing the exit, and a
 * LocationModified event.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Infrastructure.Locations;

public interface IMultiHopLocationManager
{
    event Action<Location> LocationModified;

    Task<Location> CreateLocation(Location entry, Location exit);

    void ChangeExitLocation(Location existingLocation, Location newExit);
}
