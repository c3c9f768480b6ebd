using Calvelix.Domain.Locations;

namespace Calvelix.Locations.Managers;

/// <summary>
///     Manages the MultiHop location for which an entry and exit are stored together.
/// </summary>
public interface IMultiHopLocationManager
{
    /// <summary>
    ///     Creates a MultiHop location from provided locations for data persistence.
    /// </summary>
    /// <param name="entry">MultiHop entry location.</param>
    /// <param name="exit">MultiHop exit location.</param>
    Task<Location> CreateLocation(Location entry, Location exit);

    /// <summary>
    ///     Modifies existing MultiHop location with the new exit.
    /// </summary>
    /// <param name="existingLocation">MultiHop location that already exists.</param>
    /// <param name="newExit">New exit location.</param>
    Task ChangeExitLocation(Location existingLocation, Location newExit);
}
