using System.ComponentModel;

namespace Calvelix.Locations.Filters
{
    /// <summary>
    ///     Provides filtered locations and favorite locations as separated views.
    /// </summary>
    public interface ILocationsGroupFilter
    {
        /// <summary>
        ///     Provides filtered and excluded excluded locations with one of LocationHeaders for general or MultiHop
        ///     list.
        /// </summary>
        ICollectionView FilteredList { get; }

        /// <summary>
        ///     Provides filtered and excluded excluded locations with LocationHeader.Favorite.
        /// </summary>
        ICollectionView FilteredFavoritesList { get; }
    }
}
