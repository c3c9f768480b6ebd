/*
 * Carries the Location to delete as a read-only message payload.
 */
namespace Calvelix.Locations.Messages;

using Domain.Locations;

public class DeleteMultiHopLocationMessage
{
    public DeleteMultiHopLocationMessage(Location location)
    {
        Location = location;
    }

    public Location Location { get; }
}
