/*
 * Message carrying one Location, set at construction and read-only afterward.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Locations.Messages;

public class ShowConnectionCreatedMessage
{
    public ShowConnectionCreatedMessage(Location location)
    {
        Location = location;
    }

    public Location Location { get; }
}
