/*
 * Filters one shared location list into three independent views (general, static and multi-hop)
 * and reports whether each view has results. Each CollectionViewSource wraps the same list but has
 * its own view, so each view keeps its own Filter predicate. A LocationSearchTermChangedMessage
 * from the event aggregator calls UpdateFilteredLists, which reassigns the predicates (they read
 * FilterText when run) and then raises change notifications for the result flags. In the multi-hop
 * editor purpose only the general view is filtered, and it also hides locations whose ids
 * IFilteredLocations holds. In that purpose the other two views get no filter and their flags
 * report false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Locations;
using Calvelix.Locations.Enums;
using Calvelix.Locations.Messages;
using Calvelix.Utilities;

namespace Calvelix.Locations.Filters;

public class LocationSearchFilter : PropertyChangedBase, IHandle<LocationSearchTermChangedMessage>
{
    private readonly IAnalyticsController _analyticsController;
    private readonly IEventAggregator _eventAggregator;
    private readonly IFilteredLocations _filteredLocations;
    private readonly bool _isRestricted;
    private readonly LocationPurpose _locationPurpose;
    private readonly LocationSearch _locationSearch;
    private readonly CollectionViewSource _generalLocationsListView = new();
    private readonly CollectionViewSource _multiHopLocationsListView = new();
    private readonly CollectionViewSource _staticLocationsListView = new();
    private string _filterText;

    public LocationSearchFilter(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        LocationSearch locationSearch,
        LocationPurpose locationPurpose,
        IFilteredLocations filteredLocations,
        IReadOnlyCollection<Location> fullLocationList,
        bool isRestricted)
    {
        _eventAggregator = eventAggregator;
        _analyticsController = analyticsController;
        _locationSearch = locationSearch;
        _locationPurpose = locationPurpose;
        _filteredLocations = filteredLocations;
        _isRestricted = isRestricted;

        // Only the editor tracks excluded ids, and each Updated raise rebuilds the filters so
        // newly excluded locations drop out.
        if (locationPurpose == LocationPurpose.MultiHopLocationEditor)
        {
            _filteredLocations.Updated += _ => UpdateFilteredLists();
        }

        _generalLocationsListView.Source = fullLocationList;
        _staticLocationsListView.Source = fullLocationList;
        _multiHopLocationsListView.Source = fullLocationList;
        SubscribeToEvents();
        UpdateFilteredLists();
    }

    public ICollectionView GeneralLocationsFilteredList => _generalLocationsListView.View;

    public ICollectionView StaticLocationsFilteredList => _staticLocationsListView.View;

    public ICollectionView MultiHopLocationsFilteredList => _multiHopLocationsListView.View;

    public string FilterText
    {
        get => _filterText;
        // Null or empty input is stored as "@", which is not whitespace, so SearchTermFilter's
        // match-all shortcut does not apply to it. Only the initial null value takes that
        // shortcut.
        set => Set(ref _filterText, string.IsNullOrEmpty(value) ? "@" : value);
    }

    /// <summary>
    /// Example: in the multi-hop editor with an empty general view, this is false even if the
    /// unfiltered static view has items.
    /// </summary>
    public bool IsSearchResultsPresent => !GeneralLocationsFilteredList.IsEmpty ||
                                          (!IsMultiHopEditorSearch &&
                                           (!StaticLocationsFilteredList.IsEmpty || !MultiHopLocationsFilteredList.IsEmpty));

    public bool IsGeneralSearchResultsPresent => !GeneralLocationsFilteredList.IsEmpty;

    public bool IsStaticSearchResultsPresent => !IsMultiHopEditorSearch && !StaticLocationsFilteredList.IsEmpty;

    public bool IsMultiHopSearchResultsPresent => !IsMultiHopEditorSearch && !MultiHopLocationsFilteredList.IsEmpty;

    private bool IsMultiHopEditorSearch => _locationPurpose == LocationPurpose.MultiHopLocationEditor;

    public Task HandleAsync(LocationSearchTermChangedMessage message, CancellationToken cancellationToken)
    {
        UpdateFilteredLists();
        NotifyOfPropertyChange(() => IsSearchResultsPresent);
        NotifyOfPropertyChange(() => IsGeneralSearchResultsPresent);
        NotifyOfPropertyChange(() => IsStaticSearchResultsPresent);
        NotifyOfPropertyChange(() => IsMultiHopSearchResultsPresent);

        // The analytics call is not awaited; Forget lets it run on its own with the current
        // FilterText.
        if (!IsSearchResultsPresent && _locationPurpose == LocationPurpose.QuickConnectSelection)
        {
            _analyticsController.TriggerScreenViewEvent("ErrorQuickConnectNoResults", FilterText).Forget();
        }

        return Task.CompletedTask;
    }

    public void SubscribeToEvents()
    {
        _eventAggregator.SubscribeOnPublishedThread(this);

        // Handlers run on the publishing thread. In the editor, the IFilteredLocations instance
        // also receives messages, which keeps its excluded-id set current.
        if (_locationPurpose == LocationPurpose.MultiHopLocationEditor)
        {
            _eventAggregator.SubscribeOnPublishedThread(_filteredLocations);
        }
    }

    public void CleanUp()
    {
        // Both are unsubscribed whatever the purpose.
        _eventAggregator.Unsubscribe(this);
        _eventAggregator.Unsubscribe(_filteredLocations);
    }

    /// <summary>
    /// Reassigning Filter makes each view re-run it over the list, which is how a new FilterText or
    /// excluded-id set takes effect.
    /// </summary>
    private void UpdateFilteredLists()
    {
        if (IsMultiHopEditorSearch)
        {
            GeneralLocationsFilteredList.Filter = item =>
                SearchTermFilter.IsFittingWithSearchTermAndGeneralLocation(item, FilterText, _locationSearch) &&
                !IsLocationFiltered(item);
            // The early return leaves the static and multi-hop views with no filter in the editor.
            return;
        }

        GeneralLocationsFilteredList.Filter =
            item => SearchTermFilter.IsFittingWithSearchTermAndGeneralLocation(item, FilterText, _locationSearch);
        StaticLocationsFilteredList.Filter =
            item => SearchTermFilter.IsFittingWithSearchTermAndStaticLocation(item, FilterText, _locationSearch);
        MultiHopLocationsFilteredList.Filter = item =>
            SearchTermFilter.IsFittingWithSearchTermAndMultiHopLocation(item, FilterText, _locationSearch, _isRestricted);
    }

    private bool IsLocationFiltered(object item)
    {
        // True only for a Location whose Id IFilteredLocations contains; other items are never
        // excluded here.
        return item is Location location && _filteredLocations.Contains(location.Id);
    }
}
