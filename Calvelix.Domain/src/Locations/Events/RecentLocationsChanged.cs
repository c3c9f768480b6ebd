/*
 * Event message holding an ordered snapshot of recent locations, exposed as a read-only list so
 * consumers can index it.
 */
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Locations.Events
{
    public class RecentLocationsChanged
    {
        private readonly IReadOnlyList<Location> _Locations;

        public RecentLocationsChanged(IEnumerable<Location> locations)
        {
            // The array copy keeps the order of the sequence given.
            _Locations = locations.ToArray();
        }

        public IReadOnlyList<Location> Locations
        {
            get
            {
                return _Locations;
            }
        }
    }
}
