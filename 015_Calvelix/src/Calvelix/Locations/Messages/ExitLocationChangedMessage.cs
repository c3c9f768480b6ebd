using Calvelix.Domain.Locations;

namespace Calvelix.Locations.Messages
{
    /// <summary>
    /// Published when the exit location changes, carrying the new location.
    /// </summary>
    public class ExitLocationChangedMessage
    {
        public ExitLocationChangedMessage(Location location)
        {
            Location = location;
        }
        public Location Location { get; }
    }
}
