/*
 * Builds the location search screen. The constructor creates a no-results view model for the given
 * purpose, subscribes this screen to the event aggregator, and builds a search filter over the
 * full locations list. That filtered set is seeded with the optional multi-hop editor location.
 * The filter is cleaned up only when the screen is closed.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Resiliency;
using Calvelix.Locations.Enums;
using Calvelix.Locations.Filters;

namespace Calvelix.Locations.ViewModels
{
    public class LocationSearchViewModel : AppScreen
    {
        public delegate LocationSearchViewModel Factory(
            LocationPurpose purpose,
            Location multiHopEditorLocation = null);

        public LocationSearchViewModel(IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            LocationsList locationsList,
            NoResultsViewModel.Factory noResultsFactory,
            IRestrictedModeState restrictedModeState,
            LocationPurpose purpose,
            Location multiHopEditorLocation = null)
            : base(eventAggregator, analyticsController)
        {
            // The second argument is true only when a multi-hop editor location was passed in.
            NoResults = noResultsFactory.Invoke(purpose, multiHopEditorLocation != null);
            eventAggregator.SubscribeOnPublishedThread(this);

            // Each screen gets its own LocationSearch and FilteredLocations. The restricted flag
            // is read once here, at construction.
            LocationSearchFilter = new LocationSearchFilter(
                eventAggregator: eventAggregator,
                analyticsController: analyticsController,
                locationSearch: new LocationSearch(),
                locationPurpose: purpose,
                filteredLocations: new FilteredLocations(multiHopEditorLocation),
                fullLocationList: locationsList.Items,
                isRestricted: restrictedModeState.IsRestricted);
        }

        public LocationSearchFilter LocationSearchFilter { get; }

        public NoResultsViewModel NoResults { get; }

        internal override Task DeactivateAsync(bool close)
        {
            // A deactivation that does not close the screen leaves the filter as it is, so it
            // keeps its state.
            if (close)
            {
                LocationSearchFilter.CleanUp();
            }

            return Task.CompletedTask;
        }
    }
}
