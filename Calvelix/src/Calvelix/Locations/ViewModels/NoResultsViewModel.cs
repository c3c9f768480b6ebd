/*
 * Backs the screen shown when a location search finds nothing, offering fastest-server and
 * nearest-country choices in its place. Its description text depends on the purpose and on whether
 * a multi-hop entry is already chosen; the constructor sets it, and the entry-selected and revert
 * messages flip the flag and set it again. Picking a location publishes a LocationResultMessage
 * carrying the location, a connection intent derived from it and this screen's purpose, then
 * returns to the previous screen.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Resources;
using Calvelix.Domain.Locations;
using Calvelix.Locations.Enums;
using Calvelix.Locations.Messages;
using Calvelix.Common.Routing.Services;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;

namespace Calvelix.Locations.ViewModels
{
    public class NoResultsViewModel : AppScreen, IHandle<EntryLocationSelectedMessage>, IHandle<RevertEntryLocationMessage>
    {
        public delegate NoResultsViewModel Factory(LocationPurpose purpose, bool isEntryLocationSelected = false);

        private readonly IAppNavigator _appNavigator;
        private bool _isEntryLocationSelected;
        private string _noResultsDescriptionText;

        /// <summary>
        /// Fresh optimal locations for each instance, one per optimal type, offered as the fallback
        /// choices.
        /// </summary>
        public Location FastestServer { get; } = new OptimalLocation(OptimalLocationType.Fastest);
        public Location NearestCountry { get; } = new OptimalLocation(OptimalLocationType.Nearest);

        public NoResultsViewModel(IEventAggregator eventAggregator,
                                  IAnalyticsController analyticsController,
                                  IAppNavigator appNavigator,
                                  OptimalLocationsViewModel optimalLocations,
                                  LocationPurpose purpose = LocationPurpose.Connection,
                                  bool isEntryLocationSelected = false) : base(eventAggregator, analyticsController)
        {
            OptimalLocations = optimalLocations;
            LocationPurpose = purpose;
            IsEntryLocationSelected = isEntryLocationSelected;
            _appNavigator = appNavigator;

            SetDescriptionText();
        }

        public OptimalLocationsViewModel OptimalLocations { get; }
        public LocationPurpose LocationPurpose { get; }
        public string NoResultsDescriptionText
        {
            get => _noResultsDescriptionText;
            set => Set(ref _noResultsDescriptionText, value);
        }
        public bool IsEntryLocationSelected
        {
            get => _isEntryLocationSelected;
            set => Set(ref _isEntryLocationSelected, value);
        }

        /// <summary>
        /// Handled whatever the purpose; the flag changes the text only when the purpose is
        /// MultiHopLocationEditor.
        /// </summary>
        public Task HandleAsync(EntryLocationSelectedMessage message, CancellationToken cancellationToken)
        {
            IsEntryLocationSelected = true;

            SetDescriptionText();

            return Task.CompletedTask;
        }

        public Task HandleAsync(RevertEntryLocationMessage message, CancellationToken cancellationToken)
        {
            IsEntryLocationSelected = false;

            SetDescriptionText();

            return Task.CompletedTask;
        }

        public async Task SelectLocation(Location location)
        {
            // A null location returns without publishing or navigating.
            if (location == null)
            {
                return;
            }

            // An optimal location maps by type, Fastest to ConnectFromFastest and any other type
            // to ConnectFromNearest; a non-optimal location gets Unknown.
            var connectionChangeIntent = location.IsOptimal
                ? location.OptimalType == OptimalLocationType.Fastest
                    ? ConnectionChangeIntent.ConnectFromFastest
                    : ConnectionChangeIntent.ConnectFromNearest
                : ConnectionChangeIntent.Unknown;

            // The result is published and awaited before navigating back.
            await PublishMessageSilently(new LocationResultMessage
            {
                Location = location,
                ConnectionIntent = connectionChangeIntent,
                Purpose = LocationPurpose
            });

            await _appNavigator.GoToPreviousScreen();
        }

        private void SetDescriptionText()
        {
            // Only the multi-hop editor with an entry already selected gets the search hint; every
            // other case uses the generic no-results details.
            if (LocationPurpose == LocationPurpose.MultiHopLocationEditor && IsEntryLocationSelected)
            {
                NoResultsDescriptionText = Texts.MultiHop_TrySearchingForLocation;
                return;
            }

            NoResultsDescriptionText = Texts.LocationSelectionScreen_SearchNoResults_Details;
        }
    }
}
