/*
 * Event message with an array snapshot of double locations. The source sequence is enumerated
 * once, in the constructor.
 */
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Locations.Events
{
    public class DoubleLocationsChanged
    {
        private readonly IReadOnlyCollection<Location> locations;

        public DoubleLocationsChanged(IEnumerable<Location> locations)
        {
            this.locations = locations.ToArray();
        }

        public IReadOnlyCollection<Location> Locations => locations;
    }
}
