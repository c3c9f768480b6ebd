/*
 * Passes a list of locations with an event; the list given is stored and returned as the same
 * reference.
 */
using System;
using System.Collections.Generic;

namespace Calvelix.Domain.Locations
{
    public sealed class LocationsChangedEventArgs
        : EventArgs
    {
        private readonly List<Location> _locations;

        public LocationsChangedEventArgs(List<Location> locations)
        {
            _locations = locations;
        }

        public List<Location> Locations => _locations;
    }
}
