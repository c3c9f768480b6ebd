/*
 * Runs the locations screen. It owns a list view model for each of the generic, static and
 * multi-hop tabs, plus the search, dedicated IP tab and multi-hop selection view models. It turns
 * user picks into a LocationResultMessage: ExtractLocation, connect-intent analytics, then the
 * publish. After that, the multi-hop editor advances its step and clears the search, while any
 * other purpose goes back. Tab visibility is recomputed on activation and on restricted or
 * blocked-port changes. The latency button follows the active tab, the search term and the VPN
 * state.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.DedicatedIp.ViewModels;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Application;
using Calvelix.Domain.DedicatedIp;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Resiliency.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Locations.Enums;
using Calvelix.Locations.Events;
using Calvelix.Locations.Messages;
using Calvelix.Locations.Models;
using Calvelix.NotificationCenter.ViewModels;
using Calvelix.Utilities;
using DialogIconType = Calvelix.Dialogs.DialogTemplate.DialogIconType;
using Texts = Calvelix.Application.Resources.Texts;

namespace Calvelix.Locations.ViewModels
{
    public class LocationsBaseViewModel : AppScreen,
        IHandle<IsRestrictedOrAreAllPortsBlockedChanged>,
        IHandle<VpnStateChanged>,
        IHandle<NavigateToLocationsTab>,
        IWithHeader
    {
        /// <summary>
        /// The multi-hop editor walks two steps, entry location then exit location.
        /// _multiHopEditorStep starts at entry and is changed only by
        /// PublishLocationResultAndSetMultiHopStep and GoBack.
        /// </summary>
        private const int MultiHopEntryLocationStep = 1;
        private const int MultiHopExitLocationStep = 2;

        private readonly Factory _locationsBaseFactory;
        private readonly IRestrictedModeState _restrictedModeState;
        private readonly ILegacyDialogManager _dialogManager;
        private readonly IDedicatedIpService _dedicatedIpService;
        private readonly SettingsStorage _settingsStorage;
        private readonly LocationsList _locationsList;
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly IAppNavigator _appNavigator;
        private readonly Arm64Options _arm64Options;

        private LocationType _activeLocationTabType;
        private LocationPurpose _locationsListPurpose;
        private string _searchTerm;
        private int _multiHopEditorStep = MultiHopEntryLocationStep;
        private bool _isMultiHopTabVisible;
        private bool _isDedicatedIpTabVisible;
        private bool _isLatencyMeasurementInProgress;
        private bool _isStaticIpTabVisible;

        public delegate LocationsBaseViewModel Factory(
            LocationPurpose purpose,
            Location multiHopEditorLocation = null);

        public LocationsBaseViewModel(IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            ILegacyDialogManager dialogManager,
            IAppNavigator appNavigator,
            SettingsStorage settingsStorage,
            IRestrictedModeState restrictedModeState,
            LocationsListViewModel.Factory locationsListFactory,
            LocationSearchViewModel.Factory locationSearchFactory,
            MultiHopSelectedLocationsViewModel.Factory multiHopSelectedLocationsFactory,
            DedicatedIpTabViewModel.Factory dedicatedIpTabViewModelFactory,
            NotificationCenterButtonViewModel notificationCenterButton,
            LocationsList locationsList,
            IDedicatedIpService dedicatedIpService,
            IVpnConnectionManager vpnConnectionManager,
            Factory locationsBaseFactory,
            LocationPurpose purpose,
            Arm64Options arm64Options,
            Location multiHopEditorLocation = null)
            : base(eventAggregator, analyticsController)
        {
            // Only the general list receives the editor flags and location. The static IP and
            // multi-hop lists below are always built as plain lists that ignore the purpose.
            var isMultiHopConnection = purpose == LocationPurpose.MultiHopLocationEditor;

            // Edit mode is on only when an editor location was passed in. In that mode GoBack
            // never rewinds from the exit step to the entry step.
            IsMultiHopEditMode = multiHopEditorLocation != null;
            MultiHopSelectedLocations = multiHopSelectedLocationsFactory.Invoke(isMultiHopConnection, multiHopEditorLocation);

            GeneralList = locationsListFactory.Invoke(
                LocationType.Generic,
                isMultiHopConnection,
                IsMultiHopEditMode,
                multiHopEditorLocation);

            StaticIpList = locationsListFactory.Invoke(LocationType.Static, false, false);
            MultihopList = locationsListFactory.Invoke(LocationType.MultiHop, false, false);
            Search = locationSearchFactory.Invoke(purpose, multiHopEditorLocation);
            NotificationCenterButton = notificationCenterButton;
            // The dedicated IP tab is shown only for the Connection purpose, and its view model is
            // given that visibility when it is created.
            IsDedicatedIpTabVisible = purpose == LocationPurpose.Connection;
            DedicatedIpTab = dedicatedIpTabViewModelFactory.Invoke(IsDedicatedIpTabVisible);

            LocationsListPurpose = purpose;

            _arm64Options = arm64Options;
            _dedicatedIpService = dedicatedIpService;
            _dialogManager = dialogManager;
            _settingsStorage = settingsStorage;
            _restrictedModeState = restrictedModeState;
            _locationsList = locationsList;
            _vpnConnectionManager = vpnConnectionManager;
            _locationsBaseFactory = locationsBaseFactory;
            _appNavigator = appNavigator;

            // Only the auto-connect and quick-connect purposes get a header text; every other
            // purpose gets an empty translation.
            HeaderModel = new NavigationScreenHeaderModel
            {
                HeaderText = GetHeaderText(purpose)
            };

            // Each command passes this view model as the sender and allows concurrent runs, so a
            // second click is not blocked while the first publish is still awaited.
            SelectLocationCommand = new AsyncRelayCommand<object>(a => SelectLocation(this, a),
                AsyncRelayCommandOptions.AllowConcurrentExecutions);

            SelectLocationFromFavouriteCommand = new AsyncRelayCommand<object>(a => SelectLocationFromFavorites(this, a),
                AsyncRelayCommandOptions.AllowConcurrentExecutions);

            ToggleFavoriteCommand = new AsyncRelayCommand<Location>(AddToFavorites, AsyncRelayCommandOptions.AllowConcurrentExecutions);

            DeleteLocationCommand = new AsyncRelayCommand<Location>(Delete, AsyncRelayCommandOptions.AllowConcurrentExecutions);
        }

        public ICommand SelectLocationCommand { get; }
        public ICommand SelectLocationFromFavouriteCommand { get; }
        public ICommand ToggleFavoriteCommand { get; }
        public ICommand DeleteLocationCommand { get; }

        public LocationPurpose LocationsListPurpose
        {
            get => _locationsListPurpose;
            set => Set(ref _locationsListPurpose, value);
        }

        public LocationType ActiveLocationTabType
        {
            get => _activeLocationTabType;
            set
            {
                // IsLatencyButtonEnabled reads the active tab, so bindings must be told that it
                // changed too.
                Set(ref _activeLocationTabType, value);
                NotifyOfPropertyChange(() => IsLatencyButtonEnabled);
            }
        }

        public bool IsStaticIpTabVisible
        {
            get => _isStaticIpTabVisible;
            set => Set(ref _isStaticIpTabVisible, value);
        }

        public bool IsMultiHopTabVisible
        {
            get => _isMultiHopTabVisible;
            set => Set(ref _isMultiHopTabVisible, value);
        }

        public bool IsMultiHopEditMode { get; }

        public int MultiHopEditorStep
        {
            get => _multiHopEditorStep;
            set => Set(ref _multiHopEditorStep, value);
        }

        public bool IsDedicatedIpTabVisible
        {
            get => _isDedicatedIpTabVisible;
            set => Set(ref _isDedicatedIpTabVisible, value);
        }

        public LocationsListViewModel GeneralList { get; }
        public LocationsListViewModel StaticIpList { get; }
        public LocationsListViewModel MultihopList { get; }
        public LocationSearchViewModel Search { get; }
        public DedicatedIpTabViewModel DedicatedIpTab { get; }
        public MultiHopSelectedLocationsViewModel MultiHopSelectedLocations { get; }
        public NotificationCenterButtonViewModel NotificationCenterButton { get; }

        public string SearchTerm
        {
            get => _searchTerm;
            set
            {
                // Both derived flags read _searchTerm, so they are re-notified. The term is also
                // pushed into the search filter, and a LocationSearchTermChangedMessage is
                // published without being awaited.
                Set(ref _searchTerm, value);
                NotifyOfPropertyChange(() => IsSearchTermEmpty);
                NotifyOfPropertyChange(() => IsLatencyButtonEnabled);
                Search.LocationSearchFilter.FilterText = value;
                PublishMessageSilently(new LocationSearchTermChangedMessage(value)).Forget();
            }
        }

        public bool IsLatencyMeasurementInProgress
        {
            get => _isLatencyMeasurementInProgress;
            set => Set(ref _isLatencyMeasurementInProgress, value);
        }

        public bool IsSearchTermEmpty => string.IsNullOrEmpty(_searchTerm);

        /// <summary>
        /// Enabled only while the VPN is connected, and then either on the Generic or Static tab or
        /// whenever a search term is present. For example, on the MultiHop tab with an empty term
        /// it stays disabled even when connected.
        /// </summary>
        public bool IsLatencyButtonEnabled => 
            (ActiveLocationTabType is LocationType.Generic or LocationType.Static || !IsSearchTermEmpty) &&
            _vpnConnectionManager.VpnState == VpnState.Connected;

        public Task HandleAsync(IsRestrictedOrAreAllPortsBlockedChanged message, CancellationToken cancellationToken)
        {
            // Recomputes both tab visibilities from the shared restricted-mode state, not from the
            // message's contents.
            SetTabVisibilities(_restrictedModeState);
            return Task.CompletedTask;
        }

        public Task HandleAsync(NavigateToLocationsTab message, CancellationToken cancellationToken)
        {
            ActiveLocationTabType = message.LocationType;
            return Task.CompletedTask;
        }

        public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // The enabled state reads VpnState directly, so a state change only needs a re-notify.
            NotifyOfPropertyChange(() => IsLatencyButtonEnabled);
            return Task.CompletedTask;
        }

        public NavigationScreenHeaderModel HeaderModel { get; }

        public async void SwitchLocationType(LocationType type)
        {
            ActiveLocationTabType = type;
            // The tab change is published on the UI thread before the beta check, so listeners see
            // it even when the dialog follows.
            await EventAggregator.PublishOnUIThreadAsync(new LocationsTabChanged(type));
            // The beta notice appears only on the MultiHop tab, only for the Connection purpose,
            // and only until the flag below has been saved.
            if (ActiveLocationTabType == LocationType.MultiHop && !await _settingsStorage.GetIsBetaMultiHopShowed() &&
                LocationsListPurpose == LocationPurpose.Connection)
            {
                // The one callback given to the dialog calls TryCloseAsync on this screen.
                await _dialogManager.Show(DialogIconType.Info,
                    Texts.Multihop_Beta_Message,
                    Texts.Multihop_Beta_Description,
                    null,
                    Texts.OkScreen_ButtonText_GotIt,
                    null,
                    null,
                    () => TryCloseAsync(),
                    null,
                    null,
                    null);
                // The flag is saved only after the dialog call has been awaited.
                await _settingsStorage.SaveIsBetaMultiHopShown(true);
            }

            // The screen-view event is sent for every switch, including the one that showed the
            // beta notice.
            AnalyticsController.TriggerScreenViewEvent("LocationList", MapAnalyticsLabel(ActiveLocationTabType)).Forget();
        }

        public async Task ShowLocationMetrics()
        {
            // A call made while a measurement is running returns at once, so measurements never
            // overlap.
            if (IsLatencyMeasurementInProgress)
            {
                return;
            }
            IsLatencyMeasurementInProgress = true;
            await MeasureLatency();
            IsLatencyMeasurementInProgress = false;
        }

        public async Task MeasureLatency()
        {
            // With no search term, every location of the active tab type is measured, and the enum
            // name becomes the analytics label.
            if (IsSearchTermEmpty)
            {
                await _locationsList.MeasureLatencyOfCertainType(ActiveLocationTabType);
                SendLatencyClickAnalytics(ActiveLocationTabType.ToString());
                return;
            }
            // With a search term, the general and static filtered results are each measured when
            // present, one after the other. The label in this branch is LocationsSearch.
            if (Search.LocationSearchFilter.IsGeneralSearchResultsPresent)
            {
                await _locationsList.MeasureLatencyOfCustomList(
                    Search.LocationSearchFilter.GeneralLocationsFilteredList.Cast<Location>().ToList());
            }
            if (Search.LocationSearchFilter.IsStaticSearchResultsPresent)
            {
                await _locationsList.MeasureLatencyOfCustomList(
                    Search.LocationSearchFilter.StaticLocationsFilteredList.Cast<Location>().ToList());
            }
            SendLatencyClickAnalytics("LocationsSearch");
        }

        public async Task LocationsBaseViewLoaded()
        {
            await EventAggregator.PublishOnUIThreadAsync(new LocationsBaseViewModelLoadedMessage());
        }

        public async Task SelectLocationFromFavorites(object sender, object locationObject)
        {
            await PublishLocationResultAndSetMultiHopStep(locationObject, ConnectionChangeIntent.ConnectFromFavorites);
        }

        public async Task SelectLocation(object sender, object locationObject)
        {
            // A pick made while a search term is present is tagged as coming from search.
            // Otherwise the intent is derived from the location's optimal type.
            await PublishLocationResultAndSetMultiHopStep(locationObject,
                IsSearchTermEmpty ? null : ConnectionChangeIntent.ConnectFromSearch);
        }

        public void SendAnalyticsOnExpandedLocation()
        {
            AnalyticsController.TriggerButtonClickEvent("LocationCountryList").Forget();
        }

        public async Task AddToFavorites(Location location)
        {
            await PublishMessageSilently(new LocationToFavoriteMessage(location));
        }
        
        public async Task ShowMultiHopLocationEditor()
        {
            // Raises a change for the general list's collection, then opens a new instance of this
            // screen built for the multi-hop editor purpose.
            NotifyOfPropertyChange(() => GeneralList.LocationListCollection);
            await _appNavigator.OpenScreen(_locationsBaseFactory.Invoke(LocationPurpose.MultiHopLocationEditor));
        }

        public async Task GoBack()
        {
            // In the exit step of a route that is not being edited, Back rewinds to the entry step
            // and publishes RevertEntryLocationMessage instead of leaving the screen.
            if (MultiHopEditorStep == MultiHopExitLocationStep && !IsMultiHopEditMode)
            {
                MultiHopEditorStep = MultiHopEntryLocationStep;
                await PublishMessageSilently(new RevertEntryLocationMessage());
                return;
            }

            // Close always leaves; GoBack leaves except in the rewind case above.
            await _appNavigator.GoToPreviousScreen();
        }

        public async Task Close()
        {
            await _appNavigator.GoToPreviousScreen();
        }

        public async Task Delete(Location location)
        {
            // The warning dialog's confirm callback first asks the connection manager to
            // disconnect from the location with the MultiHop intent, then publishes the deletion.
            await _dialogManager.Show(DialogIconType.Warning,
                Texts.DeleteMultiHopLocation_ModalTitle_Text,
                Texts.DeleteMultiHopLocation_ModalDescription_Text,
                null,
                Texts.Delete_ButtonText,
                Texts.Cancel,
                null,
                async () =>
                {
                    await _vpnConnectionManager.TryDisconnectFrom(location, ConnectionChangeIntent.MultiHop);
                    await PublishMessageSilently(new DeleteMultiHopLocationMessage(location));
                },
                null,
                null,
                null);
        }

        internal override Task ActivateAsync()
        {
            // Runs on every activation so the tabs reflect the current restricted state even when
            // no change message arrives.
            SetTabVisibilities(_restrictedModeState);
            AnalyticsController.TriggerScreenViewEvent("LocationList", MapAnalyticsLabel(ActiveLocationTabType)).Forget();
            return base.ActivateAsync();
        }

        internal override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            // The dedicated IP tab is activated with the service's current status, after the base
            // initialization has completed.
            await DedicatedIpTab.ActivateWindow(_dedicatedIpService.Status);
        }

        private async Task PublishLocationResultAndSetMultiHopStep(object locationObject, ConnectionChangeIntent? intent)
        {
            // A null object ends the pick without publishing anything; an unsupported type throws
            // from ExtractLocation.
            var location = ExtractLocation(locationObject);
            if (location == null)
            {
                return;
            }

            SendLocationsAnalytics(LocationsListPurpose, location);

            // An explicit intent wins; a null intent is derived by ExtractConnectionIntent.
            await PublishMessageSilently(new LocationResultMessage
            {
                Location = location,
                ConnectionIntent = intent ?? ExtractConnectionIntent(location),
                Purpose = LocationsListPurpose
            });

            // In the editor the screen stays open. The first pick moves the step from entry to
            // exit, a later pick leaves it at exit, and the search is cleared each time. Other
            // purposes leave through GoBack. Because their step stays at entry, GoBack reaches
            // GoToPreviousScreen.
            if (LocationsListPurpose == LocationPurpose.MultiHopLocationEditor)
            {
                if (MultiHopEditorStep == MultiHopEntryLocationStep)
                {
                    MultiHopEditorStep = MultiHopExitLocationStep;
                }

                // Clearing through the property also resets the filter text and publishes the
                // empty term.
                SearchTerm = string.Empty;
            }
            else
            {
                await GoBack();
            }
        }

        private static ConnectionChangeIntent ExtractConnectionIntent(Location location)
        {
            // Fastest and Nearest map to their own intents; any other optimal type maps to
            // ConnectFromLocationList.
            return location.OptimalType switch
            {
                OptimalLocationType.Fastest => ConnectionChangeIntent.ConnectFromFastest,
                OptimalLocationType.Nearest => ConnectionChangeIntent.ConnectFromNearest,
                _ => ConnectionChangeIntent.ConnectFromLocationList
            };
        }

        private void SendLocationsAnalytics(LocationPurpose purpose, Location location)
        {
            // Counts only general locations picked for a connection, and only when the location is
            // a city or a non-city entry whose cities are available. Both cases send the same
            // intent.
            if (purpose != LocationPurpose.Connection || location is not GeneralLocation generalLocation)
            {
                return;
            }

            if (generalLocation.IsCity)
            {
                AnalyticsController.TriggerVpnStateEvent("VpnConnectIntent", ConnectionChangeIntent.ConnectFromLocationList).Forget();
                return;
            }

            if (generalLocation.AreCitiesAvailable)
            {
                AnalyticsController.TriggerVpnStateEvent("VpnConnectIntent", ConnectionChangeIntent.ConnectFromLocationList).Forget();
            }
        }

        private static string MapAnalyticsLabel(LocationType locationType)
        {
            switch (locationType)
            {
                case LocationType.Generic:
                    return "Locations";
                case LocationType.MultiHop:
                    return "MultiHop";
                case LocationType.Static:
                    return "StaticIP";
                case LocationType.DedicatedIp:
                    return "DedicatedIP";
                default:
                    // Types that are not mapped give an empty label for the screen-view event.
                    return string.Empty;
            }
        }

        private void SetTabVisibilities(IRestrictedModeState restrictedModeState)
        {
            // Multi-hop also needs the Arm64Options flag. For example, unrestricted with ports
            // open but IsMultiHopEnabled false shows the static IP tab and hides multi-hop.
            IsMultiHopTabVisible = !restrictedModeState.IsRestricted &&
                                   !restrictedModeState.AreAllDefaultVpnPortsBlocked &&
                                   _arm64Options.IsMultiHopEnabled;
            IsStaticIpTabVisible = !restrictedModeState.IsRestricted && !restrictedModeState.AreAllDefaultVpnPortsBlocked;
        }

        private void SendLatencyClickAnalytics(string label)
        {
            AnalyticsController.TriggerEvent("LocationsScreen", "ClickLatencyLoad", label).Forget();
        }

        private static Location ExtractLocation(object locationObject)
        {
            // The commands take object parameters, so this accepts a Location or an
            // OptimalLocationModel wrapper. Null returns null, and any other type throws
            // ArgumentException.
            return locationObject switch
            {
                null => null,
                Location l => l,
                OptimalLocationModel o => o.Location,
                _ => throw new ArgumentException($"Wrong location type: {locationObject.GetType()}",
                    nameof(locationObject))
            };
        }
        
        private ITranslation GetHeaderText(LocationPurpose purpose)
        {
            // QuickConnectUnavailableLocationSelection shares the QuickConnect header.
            return purpose switch
            {
                LocationPurpose.AutoConnectSelection => GetTranslation("ConnectivitySettingsScreen_ButtonText_ToggleAutoConnect_Header"),
                LocationPurpose.QuickConnectSelection or LocationPurpose.QuickConnectUnavailableLocationSelection => GetTranslation("QuickConnect"),
                _ => new EmptyTranslation()
            };
        }
    }
}
