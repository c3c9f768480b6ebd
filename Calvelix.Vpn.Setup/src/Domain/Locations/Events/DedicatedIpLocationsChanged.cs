/*
 * Event message holding a snapshot of dedicated IP locations as a read-only collection.
 */
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Locations.Events
{
    public class DedicatedIpLocationsChanged
    {
        private readonly IReadOnlyCollection<Location> _Locations;

        public DedicatedIpLocationsChanged(IEnumerable<Location> locations)
        {
            // ToArray evaluates and copies the input here, so later changes to it are not seen;
            // passing null throws.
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
