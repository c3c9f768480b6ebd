/*
 * Supplies the multi-hop editor's general and favorite views, hiding any location whose id
 * IFilteredLocations holds. The views sit on a private BindableCollection copy of the list. Items
 * can be removed and reinserted there to make the views re-check them without touching the source
 * list. A snapshot of the initial list lets a RevertEntryLocationMessage restore every item after
 * IFilteredLocations has handled the message. Messages arrive only after SubscribeToEvents, and
 * CleanUp undoes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using Caliburn.Micro;
using Calvelix.Domain.Locations;
using Calvelix.Locations.Messages;

namespace Calvelix.Locations.Filters;

public class MultiHopEditorLocationListFilters : PropertyChangedBase, ILocationsGroupFilter,
    IHandle<RevertEntryLocationMessage>
{
    private readonly IEventAggregator _eventAggregator;
    private readonly List<Location> _initialLocationsList;
    private readonly IFilteredLocations _filteredLocations;
    private readonly BindableCollection<Location> _locations;
    private readonly CollectionViewSource _filteredList = new();
    private readonly CollectionViewSource _filteredFavoritesList = new();

    public MultiHopEditorLocationListFilters(
        IEventAggregator eventAggregator,
        IFilteredLocations filteredLocations,
        LocationsList locationsList)
    {
        // This snapshot, taken before any change, is what ResetFilteredLists restores.
        _initialLocationsList = locationsList.Items.ToList();
        _eventAggregator = eventAggregator;
        _filteredLocations = filteredLocations;
        _filteredLocations.Updated += OnFilteredLocationUpdated;
        _locations = new BindableCollection<Location>(locationsList.Items);
        _filteredList.Source = _locations;
        _filteredFavoritesList.Source = _locations;
        ApplyFilters();
    }

    public async Task HandleAsync(RevertEntryLocationMessage message, CancellationToken cancellationToken)
    {
        // The excluded-id set is updated first, so the filter sees its new state when the items
        // are re-added.
        await _filteredLocations.HandleAsync(message, cancellationToken);
        ResetFilteredLists();
    }

    public ICollectionView FilteredList => _filteredList.View;

    public ICollectionView FilteredFavoritesList => _filteredFavoritesList.View;

    public void SubscribeToEvents()
    {
        _eventAggregator.SubscribeOnPublishedThread(this);
        _eventAggregator.SubscribeOnPublishedThread(_filteredLocations);
    }

    public void CleanUp()
    {
        _eventAggregator.Unsubscribe(this);
        _eventAggregator.Unsubscribe(_filteredLocations);
    }

    private void ResetFilteredLists()
    {
        // Clearing and re-adding each item makes both views run their filters on every item again.
        _locations.Clear();
        _initialLocationsList.ForEach(_locations.Add);
    }

    private void ApplyFilters()
    {
        FilteredList.Filter = IsGeneralLocation; 
        FilteredFavoritesList.Filter = IsFavoriteLocation;
    }

    private bool IsGeneralLocation(object item)
    {
        return ShouldFilterOutLocation(item, GeneralLocationFilters.IsGeneralLocation);
    }

    private bool IsFavoriteLocation(object item)
    {
        return ShouldFilterOutLocation(item, GeneralLocationFilters.IsFavoriteGeneralLocation);
    }

    /// <summary>
    /// Despite its name, true means keep. The result is the base filter's result, except that a
    /// location in the excluded set is dropped and a non-Location item is rejected.
    /// </summary>
    private bool ShouldFilterOutLocation(object item, Func<object, bool> filter)
    {
        if (item is not Location location)
        {
            return false;
        }

        var condition = filter(item);

        if (condition && _filteredLocations.Contains(location.Id))
        {
            return false;
        }

        return condition;
    }

    private void OnFilteredLocationUpdated(IEnumerable<Guid> filteredLocationIds)
    {
        foreach (var locationId in filteredLocationIds)
        {
            // Ids with no matching location in the list are skipped.
            var locationModel = _locations.FirstOrDefault(location => location.Id == locationId);

            if (locationModel == null)
            {
                continue;
            }

            // Removing and inserting at the same index keeps the order but raises change
            // notifications, so the views re-run the filter on this item.
            var indexOfItem = _locations.IndexOf(locationModel);
            _locations.Remove(locationModel);
            _locations.Insert(indexOfItem, locationModel);
        }
    }
}
