/*
 * Message that carries the Location being exited; it can be built through the constructor or
 * through an object initializer.
 */
namespace Calvelix.Domain.Locations.Events
{
    public class ExitLocationChangedMessage
    {
        public ExitLocationChangedMessage()
        {
        }

        public ExitLocationChangedMessage(Location location)
        {
            Location = location;
        }
        public Location Location { get; init; }
    }
}
