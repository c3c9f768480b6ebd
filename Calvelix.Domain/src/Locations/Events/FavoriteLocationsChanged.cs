/*
 * Event message carrying a list of favorite location metadata.
 */
using System.Collections.Generic;
using Calvelix.Domain.Settings.Locations;

namespace Calvelix.Domain.Locations.Events
{
    public class FavoriteLocationsChanged
    {
        private readonly List<FavoriteLocationMetadata> _FavoriteLocationEntities;

        public FavoriteLocationsChanged(List<FavoriteLocationMetadata> favoriteLocationEntities)
        {
            // The list passed in is stored as given, not copied, so later changes by the caller
            // show through FavoriteLocationEntities; null is stored too.
            _FavoriteLocationEntities = favoriteLocationEntities;
        }

        public List<FavoriteLocationMetadata> FavoriteLocationEntities
        {
            get
            {
                return _FavoriteLocationEntities;
            }
        }
    }
}
