/*
 * Event message carrying favorite location ids. Unlike the other location events, it keeps the
 * caller's list itself, so later edits to that list show through.
 */
using System;
using System.Collections.Generic;

namespace Calvelix.Domain.Locations.Events
{
    public class FavoriteLocationsChanged
    {
        private readonly List<Guid> favoriteLocationsIds;

        public FavoriteLocationsChanged(List<Guid> favoriteLocationsIds)
        {
            this.favoriteLocationsIds = favoriteLocationsIds;
        }

        public List<Guid> FavoriteLocationsIds => favoriteLocationsIds;
    }
}
