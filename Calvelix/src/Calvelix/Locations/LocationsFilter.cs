/*
 * Drives a grouped, filtered view over the shared locations list, covering per-type views and
 * free-text search. The constructor binds the view to the list items, groups them by location type
 * and listens for collection changes to refresh the empty and latency flags. Changing FilterText
 * switches into search mode, or back to the last non-search view type. SwitchLocationType
 * re-attaches the filter handler, so OnFilter applies the rule for the current type. Dispose
 * detaches both handlers.
 */
using System.Windows.Data;
using Caliburn.Micro;
using Calvelix.Domain.Locations;

namespace Calvelix.Locations;

public class LocationsFilter : PropertyChangedBase, IDisposable
{
	private readonly CollectionViewSource _listView = new();
	private readonly LocationSearch _locationSearch;
	private readonly LocationsList _locationsList;
	private LocationViewType _currentType;
	/// <summary>
	/// Holds the last view type other than Search, which is restored when the filter text is
	/// cleared.
	/// </summary>
	private LocationViewType _previousType;
	private string _filterText;
	private bool _isFavorites;

	public LocationsFilter(LocationSearch locationSearch, LocationsList locationsList)
	{
		_locationSearch = locationSearch;
		_locationsList = locationsList;
		_listView.Source = _locationsList.Items;
		_listView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(Location.Type)));
		SubscribeToEvents();
	}

	public System.ComponentModel.ICollectionView FilteredList => _listView.View;
	
	public bool IsFilterTextEmpty => string.IsNullOrWhiteSpace(FilterText);

	/// <summary>
	/// True only when a non-blank search returns nothing, so an empty type view is not reported as
	/// a failed search.
	/// </summary>
	public bool SearchResultsEmpty => FilteredList.IsEmpty && !IsFilterTextEmpty;

	/// <summary>
	/// Only reports emptiness in the favorites view with no filter text.
	/// </summary>
	public bool IsFavoritesEmpty => !_locationsList.Items.Any(location => location.IsFavorite) && IsFilterTextEmpty && _isFavorites;
	
	public bool IsMultihopEmpty => _locationsList.Items.All(location => location.Type != LocationType.MultiHop);
	
	public bool IsStaticEmpty => _locationsList.Items.All(location => location.Type != LocationType.Static);
	
	public bool IsLatencyMeasured => _locationsList.Items.Any(location => location.Latency > 0);
	
	public string FilterText
	{
		get => _filterText;
		set
		{
			// Set returns false when the value is unchanged, so setting the same text again does
			// not switch views.
			if (!Set(ref _filterText, value, nameof(FilterText)))
			{
				return;
			}
			SwitchLocationType(!IsFilterTextEmpty ? LocationViewType.Search : _previousType);
			NotifyOfPropertyChange(nameof(IsFilterTextEmpty));
			NotifyOfPropertyChange(nameof(SearchResultsEmpty));
		}
	}

	public void Dispose() => UnsubscribeFromEvents();

	public void SwitchLocationType(LocationViewType type)
	{
		_isFavorites = type == LocationViewType.Favorite;
		NotifyOfPropertyChange(nameof(IsFavoritesEmpty));
		// Entering Search leaves the previous type alone: with General, then Search, then Search
		// again, clearing the text returns to General.
		_previousType = _currentType == LocationViewType.Search ? _previousType : _currentType;
		_currentType = type;
		// Removing the handler before adding it keeps a single subscription. Attaching it makes
		// the view apply the filter again with the new type.
		Execute.OnUIThread(() =>
		{
			_listView.Filter -= OnFilter;
			_listView.Filter += OnFilter;
		});
		NotifyOfPropertyChange(nameof(IsLatencyMeasured));
	}

	private void OnFilter(object sender, FilterEventArgs e)
	{
		switch (_currentType)
		{
			case LocationViewType.Favorite:
				CheckForFavoriteLocation(e);
				return;
			case LocationViewType.General:
				CheckForPhysicalLocation(e);
				return;
			case LocationViewType.StaticIp:
				CheckForStaticLocation(e);
				return;
			case LocationViewType.Multihop:
				CheckForDoubleLocation(e);
				return;
			case LocationViewType.Search:
				CheckFilterForLocation(e);
				return;
			// Unknown view types fall back to the favorites rule.
			default:
				CheckForFavoriteLocation(e);
				return;
		}
	}

	private static void CheckForFavoriteLocation(FilterEventArgs e) => e.Accepted = ((Location)e.Item).IsFavorite;
	private static void CheckForDoubleLocation(FilterEventArgs e) => e.Accepted = ((Location)e.Item).Type == LocationType.MultiHop;
	private static void CheckForStaticLocation(FilterEventArgs e) => e.Accepted = ((Location)e.Item).Type == LocationType.Static;
	private static void CheckForPhysicalLocation(FilterEventArgs e) =>
		e.Accepted = ((Location)e.Item).Type == LocationType.Generic || ((Location)e.Item).Type == LocationType.Obfuscated;

	private void CheckFilterForLocation(FilterEventArgs e)
	{
		// && binds tighter than ||. Blank text accepts every item; otherwise the location must not
		// be optimal and must match the search.
		e.Accepted = string.IsNullOrWhiteSpace(FilterText) || !((Location)e.Item).IsOptimal && LocationSearch.IsLocationFitForSearchTerm((Location)e.Item, FilterText);
	}

	/// <summary>
	/// Raised on any add, remove or reset of the items, because every derived flag depends on the
	/// whole list.
	/// </summary>
	private void UpdateList(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
	{
		NotifyOfPropertyChange(nameof(IsFavoritesEmpty));
		NotifyOfPropertyChange(nameof(IsStaticEmpty));
		NotifyOfPropertyChange(nameof(IsMultihopEmpty));
		NotifyOfPropertyChange(nameof(IsLatencyMeasured));
	}

	private void SubscribeToEvents()
	{
		_locationsList.Items.CollectionChanged += UpdateList;
	}

	private void UnsubscribeFromEvents()
	{
		_locationsList.Items.CollectionChanged -= UpdateList;
		_listView.Filter -= OnFilter;
	}
}
