/*
 * Event message holding a snapshot of one group of locations, copied into an array when the event
 * is built.
 */
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Locations.Events
{
    public class ObfuscatedLocationsChanged
    {
        private readonly IReadOnlyCollection<Location> _Locations;

        public ObfuscatedLocationsChanged(IEnumerable<Location> locations)
        {
            // Copying means later edits to the caller's sequence don't alter the event.
            _Locations = locations.ToArray();
        }

        public IReadOnlyCollection<Location> Locations
        {
            get
            {
                return _Locations;
            }
        }
    }
}
