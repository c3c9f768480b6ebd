/*
 * Event message holding an array snapshot of locations, exposed as a read-only collection.
 */
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Locations.Events
{
    public class DoubleLocationsChanged
    {
        private readonly IReadOnlyCollection<Location> _Locations;

        public DoubleLocationsChanged(IEnumerable<Location> locations)
        {
            // Copying decouples the event from later changes to the caller's sequence.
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
