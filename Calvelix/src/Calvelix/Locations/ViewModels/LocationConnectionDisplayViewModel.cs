/*
 * Shows the VPN location currently in use or most recently used, and keeps it in step with VPN
 * state, pause state, favorites and language through event-aggregator messages. Each refresh asks
 * the connection manager for the validated most recent location. It then checks that location's
 * favorite flag against the stored favorites before assigning it to MostRecentLocation, whose
 * setter derives the favorite and dedicated-IP flags. The location then goes to either the
 * single-location or the multi-hop view update, which set CurrentLocation, the flag codes and the
 * visibility switches. OnViewAttachedAsync takes its starting state from the connection manager
 * rather than waiting for the first message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Locations.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Locations.Messages;
using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.Locations.ViewModels
{
    public class LocationConnectionDisplayViewModel :
        AppScreen,
        IHandle<VpnStateChanged>,
        IHandle<ExitLocationStateChanged>,
        IHandle<FavoriteLocationsChanged>,
        IHandle<LanguageChanged>,
        IHandle<PauseVpnState>
    {
        private readonly ISettingsStorage _settingsStorage;
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly Infrastructure.SoftwareDefinedNetwork.IExitLocationStateObserver _exitLocationStateObserver;


        private VpnState _vpnState;
        private PauseStates _pauseState;
        /// <summary>
        /// Holds either a Location or a MultiHopLocation, which is why it is typed as object;
        /// UpdateMultiHopLocationView handles both shapes.
        /// </summary>
        private object _currentLocation;
        private Location _mostRecentLocation;
        private string _flagForEntryLocation;
        private string _flagForExitLocation;
        private bool _isCityNameVisible;
        private bool _isLocationFavorite;
        private bool _isMultiHopConnection;
        private bool _isDedicatedIpConnection;
        private bool _isDisconnectedAndUnpaused;
        private bool _isCustomLocation;

        public LocationConnectionDisplayViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            ISettingsStorage settingsStorage,
            IVpnConnectionManager vpnConnectionManager,
            Infrastructure.SoftwareDefinedNetwork.IExitLocationStateObserver exitLocationStateObserver,
            QuickConnectLocationViewModel quickConnectLocation) : base(eventAggregator, analyticsController)
        {
            _settingsStorage = settingsStorage;
            _vpnConnectionManager = vpnConnectionManager;
            _exitLocationStateObserver = exitLocationStateObserver;
            QuickConnectLocation = quickConnectLocation;
            AddRecentLocationToFavoritesCommand = new AsyncRelayCommand(AddRecentLocationToFavorites);
        }

        public AsyncRelayCommand AddRecentLocationToFavoritesCommand { get; }

        public VpnState VpnState
        {
            get => _vpnState;
            set => Set(ref _vpnState, value);
        }

        public PauseStates PauseState
        {
            get => _pauseState;
            set => Set(ref _pauseState, value);
        }

        public object CurrentLocation
        {
            get => _currentLocation;
            set => Set(ref _currentLocation, value);
        }

        public string FlagForEntryLocation
        {
            get => _flagForEntryLocation;
            set => Set(ref _flagForEntryLocation, value);
        }

        public string FlagForExitLocation
        {
            get => _flagForExitLocation;
            set => Set(ref _flagForExitLocation, value);
        }

        public bool IsCityNameVisible
        {
            get => _isCityNameVisible;
            set => Set(ref _isCityNameVisible, value);
        }

        public bool IsLocationFavorite
        {
            get => _isLocationFavorite;
            set => Set(ref _isLocationFavorite, value);
        }

        public bool IsMultiHopConnection
        {
            get => _isMultiHopConnection;
            set => Set(ref _isMultiHopConnection, value);
        }

        public bool IsDedicatedIpConnection
        {
            get => _isDedicatedIpConnection;
            set => Set(ref _isDedicatedIpConnection, value);
        }

        public bool IsDisconnectedAndUnpaused
        {
            get => _isDisconnectedAndUnpaused;
            set => Set(ref _isDisconnectedAndUnpaused, value);
        }

        public bool IsCustomLocation
        {
            get => _isCustomLocation;
            set => Set(ref _isCustomLocation, value);
        }

        /// <summary>
        /// The setter does not raise a change notification for itself; it copies two derived values
        /// into notifying properties, so IsLocationFavorite and IsDedicatedIpConnection always
        /// follow the last assigned location.
        /// </summary>
        private Location MostRecentLocation
        {
            get => _mostRecentLocation;
            set
            {
                _mostRecentLocation = value;
                IsLocationFavorite = _mostRecentLocation.IsFavorite;
                IsDedicatedIpConnection = _mostRecentLocation.Type == LocationType.DedicatedIp;
            }
        }

        public QuickConnectLocationViewModel QuickConnectLocation { get; }

        public async Task HandleAsync(ExitLocationStateChanged message, CancellationToken cancellationToken)
        {
            // Refreshes the stored location first, then shows the location carried by the message;
            // if that is null, the multi-hop update returns early and the previous view stays.
            MostRecentLocation = await GetMostRecentLocation();
            UpdateMultiHopLocationView(message.Location);
        }

        public Task HandleAsync(FavoriteLocationsChanged message, CancellationToken cancellationToken)
        {
            // Acts only when the stored favorite status disagrees with the location's IsFavorite
            // flag; e.g. IsFavorite false while the favorites list contains it gives true, and
            // reassigning through the setter refreshes IsLocationFavorite.
            if (!ShouldMakeLocationFavorite(message.FavoriteLocationEntities, MostRecentLocation))
            {
                return Task.CompletedTask;
            }

            MostRecentLocation = MostRecentLocation.ToFavorite();
            return Task.CompletedTask;
        }

        public Task HandleAsync(LanguageChanged message, CancellationToken cancellationToken)
        {
            // The value is unchanged; re-raising the notification makes bindings redraw the
            // location text under the new language.
            NotifyOfPropertyChange(nameof(CurrentLocation));
            return Task.CompletedTask;
        }

        public Task HandleAsync(PauseVpnState message, CancellationToken cancellationToken)
        {
            PauseState = message.State;
            // Uses the VpnState last received, so pause and VPN messages may arrive in either
            // order and still give a consistent result.
            IsDisconnectedAndUnpaused = IsQuickConnectVisible(VpnState, PauseState);
            return Task.CompletedTask;
        }

        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            VpnState = message.State;
            // Quick connect shows only when the VPN is disconnected or disconnecting and the pause
            // state is Disabled (not paused).
            IsDisconnectedAndUnpaused = IsQuickConnectVisible(VpnState, PauseState);
            MostRecentLocation = await GetMostRecentLocation();
            // Picks the view by whether a transit location exists; here the location itself is
            // passed to the multi-hop view, unlike OnViewAttachedAsync, which uses the
            // exit-location observer.
            if (MostRecentLocation.TransitLocation.HasValue)
            {
                UpdateMultiHopLocationView(MostRecentLocation);
            }
            else
            {
                UpdateSingleLocationView(MostRecentLocation);
            }
        }

        internal override async Task OnViewAttachedAsync()
        {
            // Starts from the manager's current VPN and pause values so the bindings are correct
            // before any state-change message arrives.
            VpnState = _vpnConnectionManager.VpnState;
            PauseState = _vpnConnectionManager.PauseVpnState;
            IsDisconnectedAndUnpaused = IsQuickConnectVisible(VpnState, PauseState);
            MostRecentLocation = await GetMostRecentLocation();
            UpdateLocationView(_mostRecentLocation);
        }

        private async Task AddRecentLocationToFavorites()
        {
            // A multi-hop location is first reset with ResetOptimalMultiHopLocation; a single
            // location is sent as it is.
            var recentViewToFavorites = MostRecentLocation.TransitLocation.HasValue
                ? MostRecentLocation.ResetOptimalMultiHopLocation()
                : MostRecentLocation;

            await PublishMessageSilently(new LocationToFavoriteMessage(recentViewToFavorites));
        }

        /// <summary>
        /// Example: a disconnected VPN with pause state Disabled gives true; the same VPN state
        /// with any other pause state, or a connected VPN, gives false.
        /// </summary>
        private static bool IsQuickConnectVisible(VpnState vpnState, PauseStates pauseState)
        {
            return vpnState.IsDisconnectedOrDisconnecting() && pauseState == PauseStates.Disabled;
        }

        private void UpdateLocationView(Location location)
        {
            if (location.TransitLocation.HasValue)
            {
                // Shows the observer's current connected location, not the argument; when the
                // observer has none, nothing in the view changes.
                UpdateMultiHopLocationView(_exitLocationStateObserver.CurrentConnectedLocation);
            }
            else
            {
                UpdateSingleLocationView(location);
            }
        }

        private void UpdateSingleLocationView(Location location)
        {
            IsMultiHopConnection = false;
            // Passing only the exit code leaves the entry flag null, which clears any flag left
            // from an earlier multi-hop view.
            SetLocationFlags(location.Code);
            IsCityNameVisible = true;
            CurrentLocation = location;
            IsCustomLocation = location.Type == LocationType.Custom;
        }

        /// <summary>
        /// Typed as object because callers pass either a Location with a transit hop or a
        /// MultiHopLocation from the exit-location observer or its message.
        /// </summary>
        private void UpdateMultiHopLocationView(object location)
        {
            if (location == null)
            {
                return;
            }

            IsMultiHopConnection = true;
            CurrentLocation = location;
            IsCustomLocation = false;
            // A Location shows the city and gets exit and entry flags from its code and transit
            // code. A MultiHopLocation hides the city and sets only the exit flag. Any other type
            // sets only the three properties above and keeps the old flags.
            switch (location)
            {
                case Location _:
                    IsCityNameVisible = true;
                    SetLocationFlags(exitLocation: ((Location)location).Code, entryLocation: GetCode(((Location)location).TransitLocation!.Value));
                    break;
                case MultiHopLocation _:
                    IsCityNameVisible = false;
                    SetLocationFlags(GetCode((MultiHopLocation)location));
                    break;
            }
        }

        private static bool ShouldMakeLocationFavorite(IEnumerable<FavoriteLocationMetadata> favoriteLocations, Location candidate)
        {
            var location = candidate;
            if (location == null)
            {
                return false;
            }

            var isInFavorites = favoriteLocations.Any(favorite => favorite.IsSameLocation(location));
            // True exactly when the flag and list membership differ: not favorite but listed, or
            // favorite but not listed; matching values give false.
            return !location.IsFavorite && isInFavorites || location.IsFavorite && !isInFavorites;
        }

        private async Task<Location> GetMostRecentLocation()
        {
            var mostRecentLocation = await _vpnConnectionManager.GetValidatedMostRecentLocation();
            // The favorites are read from settings storage on every call, so the result reflects
            // what is stored at that moment rather than a cached list.
            return ShouldMakeLocationFavorite(await _settingsStorage.GetFavoriteLocations(), mostRecentLocation) ? mostRecentLocation.ToFavorite() : mostRecentLocation;
        }

        private static string GetCode(MultiHopLocation location)
        {
            // An optimal multi-hop location is shown with OptimalCode; any other uses Code.
            return location.IsOptimal ? location.OptimalCode : location.Code;
        }

        /// <summary>
        /// Both arguments default to null, so a call with one positional argument sets the exit
        /// flag and clears the entry flag.
        /// </summary>
        private void SetLocationFlags(string exitLocation = null, string entryLocation = null)
        {
            FlagForExitLocation = exitLocation;
            FlagForEntryLocation = entryLocation;
        }
    }
}
