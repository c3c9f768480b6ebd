/*
 * Event message holding an array snapshot of static locations, exposed only as a plain sequence.
 */
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Locations.Events
{
    public class StaticLocationsChanged
    {
        private readonly IEnumerable<Location> _Locations;

        public IEnumerable<Location> Locations
        {
            get { return _Locations; }
        }

        public StaticLocationsChanged(IEnumerable<Location> locations)
        {
            // Copied at once, so a lazy or later-changed source has no effect.
            _Locations = locations.ToArray();
        }
    }
}
