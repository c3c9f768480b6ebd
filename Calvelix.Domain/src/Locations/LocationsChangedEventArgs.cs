/*
 * Event arguments that pass a list of locations to handlers; the list reference is stored as
 * given.
 */
using System;
using System.Collections.Generic;

#nullable enable
namespace Calvelix.Domain.Locations
{
    public sealed class LocationsChangedEventArgs : EventArgs
    {
        public LocationsChangedEventArgs(List<Location> locations)
        {
            Locations = locations;
        }

        public List<Location> Locations { get; }
    }
}
