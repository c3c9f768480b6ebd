/*
 * Drives a form for connecting to a VPN server by hand: four validated text fields and a protocol
 * choice are turned into a ManualLocation and passed to the VPN service, and a toggle lets the
 * user load a saved setup instead. Event aggregator messages drive the rest: VPN state changes and
 * errors set the busy flag, and a successful connect while logged out saves the setup and
 * publishes a connected notice. The login flag from login and logout events picks which Connected
 * branch runs. CurrentLocation must be set, by Connect or by picking a saved setup, for state
 * changes to be acted on at all.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Reactive.Bindings;
using Reactive.Bindings.Disposables;
using Reactive.Bindings.Extensions;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Features.ManualConnect.Messages;
using Calvelix.Utilities;
using Calvelix.Common.Browsing.Messages;


namespace Calvelix.Features.ManualConnect.ViewModels
{
    public class ManualConnectionFormViewModel : ValidationScreen, IWithHeader, IDisposable,
        IHandle<VpnErrorOccurred>, IHandle<UserLoggedIn>, IHandle<UserLoggedOut>, IHandle<VpnStateChanged>
    {
        /// <summary>
        /// Owns the field properties, SelectedProtocol and the form-validity property built in the
        /// constructor, so Dispose releases them together.
        /// </summary>
        private readonly CompositeDisposable _compositeDisposable = new();

        private readonly SettingsStorage _settingsStorage;
        private readonly VpnService _vpnService;
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private List<ManualLocation> _previousLocations = new();
        /// <summary>
        /// The setup this form last started or loaded; while it is null, VpnStateChanged messages
        /// are ignored.
        /// </summary>
        private ManualLocation? _currentLocation;
        private bool _isConnectBusy;
        private bool _isUsePreviousSetup;
        /// <summary>
        /// Set by login and logout events and read when the VPN reports Connected, to decide
        /// whether the setup is saved.
        /// </summary>
        private bool _isLoggedIn;
        /// <summary>
        /// True only while none of the four fields reports a validation error; Connect reads it
        /// after forcing validation.
        /// </summary>
        private readonly ReadOnlyReactivePropertySlim<bool> _isFormValid;
        private bool _isDarkMode;

        public ManualConnectionFormViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            SettingsStorage settingsStorage,
            VpnService vpnService,
            IVpnConnectionManager vpnConnectionManager)
            : base(eventAggregator, analyticsController)
        {
            _settingsStorage = settingsStorage;
            _vpnService = vpnService;
            _vpnConnectionManager = vpnConnectionManager;

            HeaderModel = new NavigationScreenHeaderModel
            {
                HeaderText = GetTranslation("ManualConnection_HeaderText")
            };

            Username = InitializeValidatableReactiveProperty(TextPropertyValidator);
            Password = InitializeValidatableReactiveProperty(TextPropertyValidator);
            Host = InitializeValidatableReactiveProperty(TextPropertyValidator);

            // The port is held as text, like the other fields, and is checked with int.TryParse.
            CurrentPort = InitializeValidatableReactiveProperty(NumberPropertyValidator);

            // Every protocol in the enum except WireGuard is offered.
            VpnProtocolList = Enum.GetValues(typeof(VpnProtocol))
                .OfType<VpnProtocol>()
                .Where(a => a != VpnProtocol.WireGuard)
                .Select(a => new ManualConnectionProtocol(a));

            var defaultProtocol = VpnProtocolList.FirstOrDefault(a => a.Protocol == VpnProtocol.OpenVpnUdp);

            SelectedProtocol = new ReactiveProperty<ManualConnectionProtocol>(defaultProtocol)
                .AddTo(_compositeDisposable);

            // ReactiveProperty raises its current value on subscribe by default, so this runs at
            // once and sets the port to "1194" for the default OpenVPN UDP choice; every later
            // protocol change overwrites whatever port was typed.
            SelectedProtocol.Subscribe(a => CurrentPort.Value = GetDefaultPort(a.Protocol));

            // CombineLatest emits only after all four HasErrors streams have produced a value.
            _isFormValid = new[]
                {
                    Username.ObserveHasErrors,
                    Password.ObserveHasErrors,
                    Host.ObserveHasErrors,
                    CurrentPort.ObserveHasErrors
                }.CombineLatestValuesAreAllFalse()
                .ToReadOnlyReactivePropertySlim()
                .AddTo(_compositeDisposable);
        }

        public ManualLocation? CurrentLocation
        {
            get => _currentLocation;
            set => Set(ref _currentLocation, value);
        }

        public IEnumerable<ManualConnectionProtocol> VpnProtocolList { get; set; }
        public int LocationsCount => PreviousLocations.Count;

        public bool IsDarkMode
        {
            get => _isDarkMode;
            set => Set(ref _isDarkMode, value);
        }

        public ValidatableReactiveProperty<string> Username { get; }

        public ValidatableReactiveProperty<string> Password { get; }

        public ValidatableReactiveProperty<string> Host { get; }

        public ValidatableReactiveProperty<string> CurrentPort { get; }

        public ReactiveProperty<ManualConnectionProtocol> SelectedProtocol { get; }

        public List<ManualLocation> PreviousLocations
        {
            get => _previousLocations;
            private set => Set(ref _previousLocations, value);
        }

        public bool IsUsePreviousSetup
        {
            get => _isUsePreviousSetup;
            set => Set(ref _isUsePreviousSetup, value);
        }

        public bool IsConnectBusy
        {
            get => _isConnectBusy;
            set => Set(ref _isConnectBusy, value);
        }

        /// <summary>
        /// Disables the previous-setup toggle when no saved setups exist; RefreshSettings raises
        /// its change notice.
        /// </summary>
        public bool CanTogglePreviousLocations => PreviousLocations.Any();


        public void Dispose()
        {
            _compositeDisposable.Dispose();
        }

        public Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
        {
            _isLoggedIn = true;

            return Task.CompletedTask;
        }

        public Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
        {
            _isLoggedIn = false;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Clears the busy flag on any VPN error, without the CurrentLocation check used for state
        /// changes.
        /// </summary>
        public Task HandleAsync(VpnErrorOccurred message, CancellationToken cancellationToken)
        {
            IsConnectBusy = false;

            return Task.CompletedTask;
        }

        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            if (CurrentLocation == null) return;

            // States other than the ones handled below leave the busy flag as it is.
            switch (message.State)
            {
                case VpnState.Connected when _isLoggedIn:
                    IsConnectBusy = false;
                    await RefreshSettings();
                    break;
                case VpnState.Connecting:
                    IsConnectBusy = true;
                    break;
                case VpnState.Disconnected:
                    IsConnectBusy = false;
                    break;
                // The setup is saved and the notice shown only on a connect while logged out.
                case VpnState.Connected when !_isLoggedIn:
                    IsConnectBusy = false;

                    await _settingsStorage.SaveManualLocation(CurrentLocation);
                    await RefreshSettings();

                    // Built from the live form fields, not CurrentLocation, e.g.
                    // "example.host:1194 (OpenVPN UDP)".
                    var connectedMessage = new ShowManualConnectedMessage($"{Host.Value}:{CurrentPort.Value} ({SelectedProtocol.Value.ProtocolName})");

                    await PublishMessageSilently(connectedMessage);

                    break;
            }
        }

        public NavigationScreenHeaderModel HeaderModel { get; }
        public void TogglePreviousLocations()
        {
            IsUsePreviousSetup = !IsUsePreviousSetup;
        }

        /// <summary>
        /// Publishes a browser request for the credentials link on the event aggregator instead of
        /// opening anything itself.
        /// </summary>
        public async Task GetCredentials()
        {
            var msg = new ShowBrowserMessage(
                LinkType.Credentials,
                false,
                false,
                false);

            await PublishMessageSilently(msg);
        }

        /// <summary>
        /// Serves as both connect and cancel: while busy it disconnects and clears the flag;
        /// otherwise it validates the fields, builds a ManualLocation from them and starts a manual
        /// connect.
        /// </summary>
        public async Task Connect()
        {
            if (IsConnectBusy)
            {
                await Disconnect();
                IsConnectBusy = false;
                return;
            }
            
            // Re-pushes every field so its validator runs, which also flags fields left untouched
            // that passed at start under IgnoreInitialValidationError.
            ValidateInputs();

            if (!_isFormValid.Value) return;

            // Set before the connect call; the VpnStateChanged and VpnErrorOccurred handlers clear
            // it later.
            IsConnectBusy = true;

            // Stored so the VpnStateChanged handler can save this exact setup after a logged-out
            // connect.
            CurrentLocation = new ManualLocation(
                Username.Value,
                Password.Value,
                Host.Value,
                CurrentPort.Value!.ToInt(),
                SelectedProtocol.Value.Protocol,
                1);

            await _vpnService.TryConnectManually(CurrentLocation, ConnectionChangeIntent.ManualConnection);
        }

        /// <summary>
        /// index must lie within PreviousLocations, or the list indexer throws.
        /// </summary>
        public void SetCurrentLocation(int index)
        {
            CurrentLocation = PreviousLocations[index];

            Username.Value = _currentLocation.Username;
            Password.Value = _currentLocation.Password;
            Host.Value = _currentLocation.Host;
            // The protocol is set before the port because the SelectedProtocol subscription
            // rewrites the port with that protocol's default; setting the port last keeps the
            // saved one.
            SelectedProtocol.Value = VpnProtocolList.FirstOrDefault(a => a.Protocol == _currentLocation.Protocol);
            // A saved setup with no port fills the field with "0".
            CurrentPort.Value = _currentLocation.Port.GetValueOrDefault().ToString(CultureInfo.InvariantCulture);
        }

        public void ClearCurrentLocation()
        {
            CurrentLocation = null;

            Username.Value = string.Empty;
            Password.Value = string.Empty;
            Host.Value = string.Empty;

            // The protocol choice is kept, so the port goes back to that protocol's default, e.g.
            // "1443" for OpenVPN TCP.
            CurrentPort.Value = GetDefaultPort(SelectedProtocol.Value.Protocol);
        }

        internal override async Task InitializeAsync()
        {
            IsDarkMode = await _settingsStorage.GetIsDarkMode();
        }

        /// <summary>
        /// Reloads the saved setups on each activation and resets the previous-setup toggle to off.
        /// </summary>
        internal override async Task ActivateAsync()
        {
            await RefreshSettings();
            IsUsePreviousSetup = false;
        }

        /// <summary>
        /// Closing the screen while a connect is in progress cancels it, with the disconnect
        /// reported as user input.
        /// </summary>
        internal override async Task DeactivateAsync(bool close)
        {
            if(close && IsConnectBusy)
            {
                await Disconnect(isUserInput: true);
            }
        }


        private void ValidateInputs()
        {
            Username.ForceNotify();
            Password.ForceNotify();
            CurrentPort.ForceNotify();
            Host.ForceNotify();
        }

        private async Task RefreshSettings()
        {
            // The list is read fresh from storage each time, so setups saved after a connect
            // appear here.
            PreviousLocations = await _settingsStorage.GetManualLocations();

            // LocationsCount and CanTogglePreviousLocations are derived, so they need their own
            // change notices when the list is replaced.
            NotifyOfPropertyChange(() => LocationsCount);
            NotifyOfPropertyChange(() => CanTogglePreviousLocations);
        }

        private async Task Disconnect(bool isUserInput = false)
        {
            await _vpnConnectionManager.Disconnect(ConnectionChangeIntent.ManualConnection, isUserInput, ConnectionReason.Regular);
        }

        /// <summary>
        /// DistinctUntilChanged skips repeated values, RaiseLatestValueOnSubscribe replays the
        /// value to new subscribers, and IgnoreInitialValidationError keeps the empty starting
        /// value from showing an error until the field changes or is forced.
        /// </summary>
        private ValidatableReactiveProperty<string> InitializeValidatableReactiveProperty(Func<string, string> validator)
        {
            return new ValidatableReactiveProperty<string>(
                    string.Empty,
                    validator,
                    ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe | ReactivePropertyMode.IgnoreInitialValidationError)
                .AddTo(_compositeDisposable);
        }

        /// <summary>
        /// Returns null for valid text and the required-field message otherwise; whitespace such as
        /// "  " fails, as do null and empty text.
        /// </summary>
        private static string? TextPropertyValidator(string? text)
        {
            return string.IsNullOrEmpty(text) == false && string.IsNullOrWhiteSpace(text) == false
                ? null
                : Texts.Generic_InputValidation_FieldRequired;
        }

        /// <summary>
        /// Any text int.TryParse accepts passes, e.g. "1194"; empty, non-numeric or overflowing
        /// text such as "99999999999" gets the required-field message.
        /// </summary>
        private static string? NumberPropertyValidator(string? value)
        {
            return int.TryParse(value, out _)
                ? null
                : Texts.Generic_InputValidation_FieldRequired;
        }

        /// <summary>
        /// Gives the port as invariant-culture text for the two OpenVPN protocols and an empty
        /// string for any other protocol, which then fails the number check.
        /// </summary>
        private static string? GetDefaultPort(VpnProtocol protocol)
        {
            return protocol switch
            {
                VpnProtocol.OpenVpnUdp => 1194.ToString(CultureInfo.InvariantCulture),
                VpnProtocol.OpenVpnTcp => 1443.ToString(CultureInfo.InvariantCulture),
                _ => string.Empty
            };
        }
    }
}
