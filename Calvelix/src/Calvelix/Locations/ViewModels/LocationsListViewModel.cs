/*
 * Builds and maintains the single CompositeCollection that a location list view binds to. It holds
 * a head of section items chosen by list type (optimal locations, dedicated IP, custom and recent
 * lists, the group filter and a header item), followed by every Location in the filter's
 * FilteredList. The constructor picks the filter, settles the header and optimal visibility, wires
 * CollectionChanged handlers, and then composes the head and appends the locations; the order
 * matters because composing reads IsOptimalVisible and clears everything. Later FilteredList
 * changes are applied item by item rather than by rebuilding, while a dedicated IP change or a
 * reset to an empty view recomposes. Multi-hop editor lists also hide or restore the optimal item
 * on entry-selection messages and release the editor filter's subscriptions when closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Events;
using Calvelix.DedicatedIp.ViewModels;
using Calvelix.Domain.Locations;
using Calvelix.Locations.CustomLocation.ViewModels;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Locations.Events;
using Calvelix.Locations.Filters;
using Calvelix.Locations.Messages;

namespace Calvelix.Locations.ViewModels
{
    public partial class LocationsListViewModel : AppScreen, IHandle<LanguageChanged>, IHandle<EntryLocationSelectedMessage>,
        IHandle<RevertEntryLocationMessage>
    {
        private string _headerName;
        private string _headerAutomationId;
        /// <summary>
        /// Starts true, so a Custom list, which SetUpViewModel leaves alone, shows the optimal item
        /// unless hideOptimalLocations is set.
        /// </summary>
        private bool _isOptimalVisible = true;
        /// <summary>
        /// The same instance for the object's whole life; its contents are cleared and rebuilt in
        /// place, so views keep the same source.
        /// </summary>
        public CompositeCollection LocationListCollection { get; } = new CompositeCollection();
        public LocationsListViewModel(LocationsList locationsList,
            OptimalLocationsViewModel optimalLocations,
            DedicatedIpLocationViewModel dedicatedIpLocation,
            RecentLocationsViewModel recentLocations,
            CustomLocationListViewModel customLocations,
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            LocationType listType,
            bool isMultiHopEditorList = false,
            bool hideOptimalLocations = false,
            Location multiHopEditorLocation = null) : base(eventAggregator, analyticsController)
        {
            // Editor lists use MultiHopEditorLocationListFilters seeded with
            // multiHopEditorLocation; every other list uses a plain LocationsGroupFilter for
            // listType.
            LocationsGroupFilter = !isMultiHopEditorList
                ? new LocationsGroupFilter(listType, locationsList)
                : new MultiHopEditorLocationListFilters(eventAggregator, new FilteredLocations(multiHopEditorLocation), locationsList);
            OptimalLocations = optimalLocations;
            DedicatedIpLocation = dedicatedIpLocation;
            RecentLocations = recentLocations;
            CustomLocations = customLocations;
            ListType = listType;
            IsMultiHopEditorList = isMultiHopEditorList;

            // SetUpViewModel runs before the hideOptimalLocations check so the flag can override
            // the per-type default, and both run before the first compose, which reads
            // IsOptimalVisible.
            SetUpViewModel(listType);

            if (hideOptimalLocations)
            {
                IsOptimalVisible = false;
            }

            // Favorites are not part of LocationListCollection; only their emptiness flag is
            // re-raised here.
            LocationsGroupFilter.FilteredFavoritesList.CollectionChanged += (_, __) =>
            {
                NotifyOfPropertyChange(()=> IsFavoritesEmpty);
            };

            // A change in the dedicated IP list rebuilds the head of the composite list, then puts
            // the locations back, as the compose clears them.
            DedicatedIpLocation.LocationsGroupFilter.FilteredList.CollectionChanged += (_, __) =>
            {
                ComposeLocationListCollection();
                AddInitialLocationList();
            };

            // When collection changes, update the backing list instead of replacing the whole list.
            // In this case, CompositeCollection will not scroll to the top on every "source list" change.
            LocationsGroupFilter.FilteredList.CollectionChanged += (sender, args) =>
            {
                UpdateLocationListCollection(sender, args);

                NotifyLocationListCollection();

                NotifyOfPropertyChange(() => IsListEmpty);
            };

            // The editor filter subscribes here and is released only in DeactivateAsync when
            // closing.
            SubscribeToEvents();
            // Compose clears the collection, so the locations must be appended after it.
            ComposeLocationListCollection();
            AddInitialLocationList();
        }

        public ILocationsGroupFilter LocationsGroupFilter { get; }
        public OptimalLocationsViewModel OptimalLocations { get; }
        public DedicatedIpLocationViewModel DedicatedIpLocation { get; }
        public RecentLocationsViewModel RecentLocations { get; }
        public CustomLocationListViewModel CustomLocations { get; }
        public LocationType ListType { get; }

        public string HeaderName
        {
            get => _headerName;
            set => Set(ref _headerName, value);
        }

        public string HeaderAutomationId
        {
            get => _headerAutomationId;
            set => Set(ref _headerAutomationId, value);
        }

        public bool IsOptimalVisible
        {
            get => _isOptimalVisible;
            set => Set(ref _isOptimalVisible, value);
        }

        public bool IsMultiHopEditorList { get; }
        /// <summary>
        /// Both flags read the filter's views on each get; their change notifications are raised
        /// from the CollectionChanged handlers in the constructor.
        /// </summary>
        public bool IsFavoritesEmpty => LocationsGroupFilter.FilteredFavoritesList.IsEmpty;
        public bool IsListEmpty => LocationsGroupFilter.FilteredList.IsEmpty;
        /// <summary>
        /// Only editor lists react; the optimal item is removed from the collection while
        /// IsOptimalVisible keeps its value.
        /// </summary>
        public Task HandleAsync(EntryLocationSelectedMessage message, CancellationToken cancellationToken)
        {
            if (IsMultiHopEditorList == false)
            {
                return Task.CompletedTask;
            }

            HideOptimalLocations();

            return Task.CompletedTask;
        }

        public Task HandleAsync(LanguageChanged message, CancellationToken cancellationToken)
        {
            RefreshHeaderNames();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Editor lists put the optimal item back at the head once the entry choice is undone.
        /// </summary>
        public Task HandleAsync(RevertEntryLocationMessage message, CancellationToken cancellationToken)
        {
            if (IsMultiHopEditorList == false)
            {
                return Task.CompletedTask;
            }

            ShowOptimalLocations();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Parameters match the constructor's last four, with the same defaults.
        /// </summary>
        public delegate LocationsListViewModel Factory(
            LocationType listType,
            bool isMultiHopEditorList = false,
            bool hideOptimalLocations = false,
            Location multiHopEditorLocation = null);

        /// <summary>
        /// The event type is written with its full namespace because inside this class the bare
        /// name binds to this method.
        /// </summary>
        public async Task LocationsFirstScrolled()
        {
            await EventAggregator.PublishOnUIThreadAsync(new Calvelix.Locations.Events.LocationsFirstScrolled());
        }

        /// <summary>
        /// A deactivation without close leaves the editor filter's subscriptions in place.
        /// </summary>
        internal override Task DeactivateAsync(bool close)
        {
            if (close)
            {
                CleanUp();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets the header text, its automation id and the per-type default for the optimal item;
        /// it runs once from the constructor, before anything is composed.
        /// </summary>
        private void SetUpViewModel(LocationType listType)
        {
            switch (listType)
            {
                case LocationType.Generic:
                    HeaderName = Texts.LocationType_Locations;
                    HeaderAutomationId = "locations_header";
                    IsOptimalVisible = true;
                    break;
                case LocationType.Static:
                    HeaderName = Texts.LocationType_Static;
                    HeaderAutomationId = "static_ip_header";
                    IsOptimalVisible = false;
                    break;
                case LocationType.MultiHop:
                    HeaderName = Texts.LocationType_MultiHop;
                    HeaderAutomationId = "multi_hop_header";
                    IsOptimalVisible = false;
                    break;
                case LocationType.DedicatedIp:
                    HeaderName = Texts.LocationType_DedicatedIp;
                    HeaderAutomationId = "dedicated_ip_header";
                    IsOptimalVisible = false;
                    break;
                // Custom sets no header and leaves IsOptimalVisible at its initial true.
                case LocationType.Custom:
                    // display nothing
                    break;
                default:
                    // Any value outside the five handled types throws, which aborts construction.
                    throw new ArgumentOutOfRangeException("viewType", listType, null);
            }
        }

        /// <summary>
        /// Same mapping as SetUpViewModel but without IsOptimalVisible, so a language change leaves
        /// the optimal item's visibility alone. Only the two properties change; the HeaderListItem
        /// already in LocationListCollection keeps the values it was given at the last compose.
        /// </summary>
        private void RefreshHeaderNames()
        {
            switch (ListType)
            {
                case LocationType.Generic:
                    HeaderName = Texts.LocationType_Locations;
                    HeaderAutomationId = "locations_header";
                    break;
                case LocationType.Static:
                    HeaderName = Texts.LocationType_Static;
                    HeaderAutomationId = "static_ip_header";
                    break;
                case LocationType.MultiHop:
                    HeaderName = Texts.LocationType_MultiHop;
                    HeaderAutomationId = "multi_hop_header";
                    break;
                case LocationType.DedicatedIp:
                    HeaderName = Texts.LocationType_DedicatedIp;
                    HeaderAutomationId = "dedicated_ip_header";
                    break;
                case LocationType.Custom:
                    // display nothing
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(ListType), ListType, null);
            }
        }

        private void SubscribeToEvents()
        {
            // Only the multi-hop editor filter has subscriptions to manage; a plain
            // LocationsGroupFilter is left alone.
            if (LocationsGroupFilter is MultiHopEditorLocationListFilters multiHopEditor)
            {
                multiHopEditor.SubscribeToEvents();
            }
        }

        private void CleanUp()
        {
            if (LocationsGroupFilter is MultiHopEditorLocationListFilters multiHopEditor)
            {
                multiHopEditor.CleanUp();
            }
        }

        /// <summary>
        /// Clears everything, Location items included, then adds the head in a fixed order.
        /// Example: a Generic list outside the editor with the optimal item visible gets
        /// OptimalLocations, DedicatedIpLocation, CustomLocations, RecentLocations, the filter and
        /// the header, six items; a Static list gets just the filter and the header. Callers that
        /// need the locations back must follow with AddInitialLocationList.
        /// </summary>
        private void ComposeLocationListCollection()
        {
            LocationListCollection.Clear();

            if (IsOptimalVisible)
            {
                LocationListCollection.Add(OptimalLocations);
            }

            if (ListType == LocationType.Generic && IsMultiHopEditorList == false)
            {
                LocationListCollection.Add(DedicatedIpLocation);
            }

            if (ListType == LocationType.Generic)
            {
                LocationListCollection.Add(CustomLocations);
                LocationListCollection.Add(RecentLocations);
            }

            LocationListCollection.Add(LocationsGroupFilter);
            // A new header item is made on each compose from the current HeaderName and
            // HeaderAutomationId.
            LocationListCollection.Add(new HeaderListItem { HeaderName = HeaderName, HeaderAutomationId = HeaderAutomationId });
        }

        /// <summary>
        /// Appends the filter's locations after the head, in view order; every item must be a
        /// Location or the cast throws.
        /// </summary>
        private void AddInitialLocationList()
        {
            LocationsGroupFilter.FilteredList
                .Cast<Location>()
                .ToList()
                .ForEach(a =>
                {
                    LocationListCollection.Add(a);
                });

            NotifyLocationListCollection();
        }

        private void UpdateLocationListCollection(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // Move is ignored, so reordering the view does not reorder LocationListCollection;
            // Remove takes two steps, deleting the items here and refreshing the editor's views.
            switch (args.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    AddLocations(args);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    ReplaceLocations(args);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    RemoveMultiHopLocations(args);

                    RemoveLocationFromMultiHopEditor(args);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    ResetOrSetLocationList(sender, args);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                default:
                    break;
            }
        }

        private void RemoveMultiHopLocations(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // Removes each old item by equality; a null OldItems does nothing.
            args.OldItems?.Cast<Location>().ToList().ForEach(LocationListCollection.Remove);
        }

        /// <summary>
        /// The editor's filtered views are refreshed so a removed location leaves them too.
        /// </summary>
        private void RemoveLocationFromMultiHopEditor(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            if (LocationsGroupFilter is MultiHopEditorLocationListFilters multiHopEditor)
            {
                multiHopEditor.FilteredList?.Refresh();
                multiHopEditor.FilteredFavoritesList?.Refresh();
            }
        }

        /// <summary>
        /// Swaps each new item in for the equal one already present without moving it: for a match
        /// at index 7, the new item goes in at 7, the old one shifts to 8 and is removed there. An
        /// equal location must already be in the collection, as IndexOf gives -1 otherwise.
        /// </summary>
        private void ReplaceLocations(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // A null NewItems becomes an empty list, so nothing is swapped.
            var locations = args.NewItems?.Cast<Location>().ToList() ?? new List<Location>();
            
            foreach (var location in locations)
            {
                int indexOfLocation = LocationListCollection.IndexOf(location);
                LocationListCollection.Insert(indexOfLocation, location);
                LocationListCollection.RemoveAt(indexOfLocation + 1);
            }
        }

        /// <summary>
        /// New locations go through InsertOrUpdateLocation, so one already in the collection is
        /// swapped in place rather than added twice, and a new one is appended at the end whatever
        /// its position in the view.
        /// </summary>
        private void AddLocations(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            var newItems = args.NewItems;
            if (newItems == null)
            {
                return;
            }

            newItems.Cast<Location>()
                .ToList()
                .ForEach(InsertOrUpdateLocation);
        }

        /// <summary>
        /// When the sender is not an ICollectionView, list is null and neither branch runs. A reset
        /// to a non-empty view drops the locations it no longer holds and updates the rest in
        /// place. A reset to an empty view rebuilds only the section items, leaving no locations.
        /// </summary>
        private void ResetOrSetLocationList(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            var list = (sender as System.ComponentModel.ICollectionView)?.Cast<Location>().ToList();

            if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset && list?.Count > 0)
            {
                // Only Location items are candidates, so section items stay; the ToList snapshot
                // lets items be removed without altering the sequence being walked.
                LocationListCollection.OfType<Location>().Where(a => !list.Contains(a)).ToList().ForEach(LocationListCollection.Remove);
                list.ForEach(InsertOrUpdateLocation);
            }

            if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset && list?.Count == 0)
            {
                ComposeLocationListCollection();
            }
        }

        /// <summary>
        /// Replaces an equal location with the incoming instance at the same index, using the same
        /// insert-then-remove swap as ReplaceLocations, or appends it when absent. Contains and
        /// IndexOf both go by the equality of Location.
        /// </summary>
        private void InsertOrUpdateLocation(Location location)
        {
            if (LocationListCollection.Contains(location))
            {
                int indexOfLocation = LocationListCollection.IndexOf(location);
                LocationListCollection.Insert(indexOfLocation, location);
                LocationListCollection.RemoveAt(indexOfLocation + 1);
            }
            else
            {
                LocationListCollection.Add(location);
            }
        }

        private void HideOptimalLocations()
        {
            // IsOptimalVisible is not changed, so a later compose, such as after a dedicated IP
            // change, adds the optimal item again while it is true.
            LocationListCollection.Remove(OptimalLocations);

            NotifyLocationListCollection();
        }

        private void ShowOptimalLocations()
        {
            // Index 0 is where compose places the item; the Contains check keeps it from appearing
            // twice.
            if (LocationListCollection.Contains(OptimalLocations) == false)
            {
                LocationListCollection.Insert(0, OptimalLocations);
            }

            NotifyLocationListCollection();
        }

        /// <summary>
        /// Raises a change for the same collection instance so bindings re-read it after in-place
        /// edits.
        /// </summary>
        private void NotifyLocationListCollection()
        {
            NotifyOfPropertyChange(() => LocationListCollection);
        }
    }
}
