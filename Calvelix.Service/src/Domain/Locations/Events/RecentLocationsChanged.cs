/*
 * Event message keeping recent locations as an indexable read-only list. They are copied into an
 * array, so their order is preserved.
 */
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Locations.Events
{
    public class RecentLocationsChanged
    {
        private readonly IReadOnlyList<Location> locations;

        public RecentLocationsChanged(IEnumerable<Location> locations)
        {
            this.locations = locations.ToArray();
        }

        public IReadOnlyList<Location> Locations => locations;
    }
}
