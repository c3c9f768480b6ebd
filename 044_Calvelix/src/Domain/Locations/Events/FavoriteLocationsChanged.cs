using System;
using System.Collections.Generic;

namespace Calvelix.Domain.Locations.Events
{
    /// <summary>
    /// Keeps the list it is given without copying it, so the sender's later edits show through
    /// here.
    /// </summary>
    public class FavoriteLocationsChanged
    {
        private readonly List<Guid> _FavoriteLocationsIds;

        public FavoriteLocationsChanged(List<Guid> favoriteLocationsIds)
        {
            _FavoriteLocationsIds = favoriteLocationsIds;
        }

        public List<Guid> FavoriteLocationsIds
        {
            get
            {
                return _FavoriteLocationsIds;
            }
        }
    }
}
