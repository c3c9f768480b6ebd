/*
 * Builds two views over one LocationsList: every item of one type, and that type's favorites. It
 * picks a matching pair of predicates from the type-specific filter classes. Each
 * CollectionViewSource has its own view, so the two filters do not interfere even though they
 * share one source.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;
using Caliburn.Micro;
using Calvelix.Domain.Locations;

namespace Calvelix.Locations.Filters;

public class LocationsGroupFilter : PropertyChangedBase, ILocationsGroupFilter
{
    private readonly CollectionViewSource _listView = new();
    private readonly CollectionViewSource _favoritesListView = new();

    public LocationsGroupFilter(LocationType type, LocationsList list)
    {
        _listView.Source = list.Items;
        _favoritesListView.Source = list.Items;
        ApplyFilters(type);
    }

    public ICollectionView FilteredList => _listView.View;

    public ICollectionView FilteredFavoritesList => _favoritesListView.View;

    private void ApplyFilters(LocationType type)
    {
        switch (type)
        {
            case LocationType.Generic:
            case LocationType.Obfuscated:
                FilteredList.Filter = GeneralLocationFilters.IsGeneralLocation;
                FilteredFavoritesList.Filter = GeneralLocationFilters.IsFavoriteGeneralLocation;
                break;
            case LocationType.Static:
                FilteredList.Filter = StaticIpLocationFilters.IsStaticIpLocation;
                FilteredFavoritesList.Filter = StaticIpLocationFilters.IsFavoriteStaticIpLocation;
                break;
            case LocationType.MultiHop:
                FilteredList.Filter = MultiHopLocationFilters.IsMultiHopLocation;
                FilteredFavoritesList.Filter = MultiHopLocationFilters.IsFavoriteMultiHopLocation;
                break;
            case LocationType.DedicatedIp:
                FilteredList.Filter = DedicatedIpLocationFilters.IsDedicatedIpLocation;
                FilteredFavoritesList.Filter = DedicatedIpLocationFilters.IsFavoriteDedicatedIpLocation;
                break;
            // Any other LocationType makes the constructor throw ArgumentOutOfRangeException
            // before either view is used.
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }
}
