/*
 * Event payload holding a fixed snapshot of locations: ToArray copies the sequence once, so later
 * changes to the source aren't seen.
 */
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Locations.Events
{
    public class DedicatedIpLocationsChanged
    {
        public DedicatedIpLocationsChanged(IEnumerable<Location> locations)
        {
            Locations = locations.ToArray();
        }

        public IReadOnlyCollection<Location> Locations { get; }
    }
}
