/*
 * Event message holding a fixed snapshot of general locations.
 */
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Locations.Events
{
    public class GeneralLocationsChanged
    {
        private readonly IReadOnlyCollection<Location> _Locations;

        public GeneralLocationsChanged(IEnumerable<Location> locations)
        {
            // ToArray copies the sequence at once, so later changes to the source don't reach
            // subscribers; a null argument throws.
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
