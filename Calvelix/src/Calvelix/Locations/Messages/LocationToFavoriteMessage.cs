/*
 * Wraps one Location as a read-only message payload, set once in the constructor.
 */
namespace Calvelix.Locations.Messages;

using Domain.Locations;

public sealed class LocationToFavoriteMessage
{
    public LocationToFavoriteMessage(Location location)
    {
        Location = location;
    }

    public Location Location { get; }
}
