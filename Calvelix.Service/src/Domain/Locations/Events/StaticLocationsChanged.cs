/*
 * Event message with a copied array of static locations. Unlike sibling events, it exposes them
 * only as a plain IEnumerable.
 */
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Locations.Events
{
    public class StaticLocationsChanged
    {
        private readonly IEnumerable<Location> locations;

        public StaticLocationsChanged(IEnumerable<Location> locations)
        {
            this.locations = locations.ToArray();
        }

        public IEnumerable<Location> Locations => locations;
    }
}
