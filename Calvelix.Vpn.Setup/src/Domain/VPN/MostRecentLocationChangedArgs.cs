/*
 * Event data carrying a single Location. The location is set in the constructor and exposed
 * read-only.
 */
using System;
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.VPN
{
    public sealed class MostRecentLocationChangedArgs : EventArgs
    {
        private readonly Location location;

        public MostRecentLocationChangedArgs(Location location)
        {
            this.location = location;
        }

        public Location Location => location;
    }
}
