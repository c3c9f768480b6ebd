/*
 * Decides when the VPN is started or stopped automatically, driven by messages for login, logout,
 * auto-connect toggles, location changes, network changes, trusted-network edits and VPN state
 * changes. Most handlers only record state in fields; the others call TryAutoConnect, Disconnect
 * or TryChangeVpnState. TryAutoConnect runs a chain of preconditions under an async lock and then
 * connects to the stored location, falling back to the fastest optimal location when none can be
 * resolved. Initialize loads that stored location; until it completes the field is null, so any
 * auto-connect attempt takes the fallback path.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Domain.Analytics.EventsParameters;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Network;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings.Locations.LocationValidation;
using Calvelix.Domain.Subscriptions;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Domain.WiFi;
using Calvelix.Utilities;
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.Settings.Locations
{
    public sealed class AutoConnectManager : IHandle<UserLoggedIn>, IHandle<UserLoggedOut>, IHandle<AutoConnectStatusChanged>,
                                      IHandle<AutoConnectLocationChanged>, IHandle<NetworkChanged>,
                                      IHandle<TrustedNetworksChanged>, IHandle<VpnStateChanged>,
                                      IInitialization
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly ISettingsStorage _settingsStorage;
        /// <summary>
        /// Serializes TryAutoConnect, so overlapping triggers from different handlers cannot
        /// interleave the precondition checks with the connect call.
        /// </summary>
        private readonly AsyncLock _asyncLock = new AsyncLock();
        private readonly ILocationValidator _locationValidator;
        private readonly INetworkAvailabilityChecker _network;
        private readonly INetworkObserver _networkObserver;
        private readonly IConnectionAutoRecoveryStorage _connectionAutoRecoveryStorage;
        private bool _isLoggedIn;
        /// <summary>
        /// Copied from the last VpnStateChanged message. While true, NetworkChanged acts only when
        /// the network ID differs from the previous one.
        /// </summary>
        private bool _isStateChangedWithIntent;
        /// <summary>
        /// Stays false until an AutoConnectStatusChanged message arrives, so no automatic connect
        /// or disconnect happens before that.
        /// </summary>
        private bool _isAutoConnectOn = false;
        /// <summary>
        /// Starts empty, so the first non-empty NetworkId that NetworkChanged sees counts as a
        /// change.
        /// </summary>
        private string _lastNetworkId = string.Empty;
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly ISubscriptionManager _subscriptionManager;
        private readonly IWiFiManager _wifiManager;
        /// <summary>
        /// Null until Initialize or an AutoConnectLocationChanged message sets it;
        /// GetAutoConnectLocation treats null as no location.
        /// </summary>
        private Location _autoconnectLocation;

        public AutoConnectManager(ISettingsStorage settingsStorage, 
                                  IVpnConnectionManager vpnConnectionManager, 
                                  IWiFiManager wifiManager,
                                  ILocationValidator locationValidator, 
                                  ISubscriptionManager subscriptionManager, 
                                  INetworkAvailabilityChecker network,
                                  INetworkObserver networkObserver,
                                  IConnectionAutoRecoveryStorage connectionAutoRecoveryStorage)
        {
            _settingsStorage = settingsStorage;
            _vpnConnectionManager = vpnConnectionManager;
            _wifiManager = wifiManager;
            _locationValidator = locationValidator;
            _subscriptionManager = subscriptionManager;
            _network = network;
            _networkObserver = networkObserver;
            _connectionAutoRecoveryStorage = connectionAutoRecoveryStorage;

            // The validator event is hooked for the lifetime of the instance, and its handler
            // persists only locations tagged for auto-connect.
            SubscribeToEvents();
        }

        /// <summary>
        /// Raised when the stored location cannot be resolved, just before the fallback to the
        /// fastest location.
        /// </summary>
        public event EventHandler AutoConnectFail;

        public Task HandleAsync(AutoConnectLocationChanged message, CancellationToken cancellationToken)
        {
            _autoconnectLocation = message.NewLocation;
            return  Task.CompletedTask;
        }
        
        public async Task HandleAsync(AutoConnectStatusChanged message, CancellationToken cancellationToken)
        {
            _isAutoConnectOn = message.IsOn;

            // Without ShouldConnectImmediately the message only updates the flag, and the next
            // trigger picks it up.
            if (message.ShouldConnectImmediately)
            {
                await TryAutoConnect();
            }
        }

        public async Task HandleAsync(NetworkChanged message, CancellationToken cancellationToken)
        {
            // Nothing happens while offline or logged out, and _lastNetworkId is left unchanged in
            // that case.
            if (!(await _network.IsAvailableAsync()) || !_isLoggedIn)
            {
                return;
            }

            NetworkConnectionDetails networkDetails = _networkObserver.GetNetworkConnectionDetails();
            if (string.IsNullOrEmpty(networkDetails.NetworkId))
            {
                _logger.Warn("NetworkId - null or empty");
                return;
            }

            // The comparison is ordinal, so IDs that differ only in letter case count as different
            // networks.
            bool hasNetworkChanged = !string.Equals(_lastNetworkId, networkDetails.NetworkId, StringComparison.Ordinal);
            
            // Moving to a different network that is trusted Wi-Fi cancels any VPN pause. For
            // example, the last ID is "A" and the new trusted Wi-Fi is "B", so the pause is
            // cancelled.
            if (IsChangedToTrustedNetwork(await _wifiManager.IsCurrentWifiTrusted(), hasNetworkChanged, networkDetails))
            {
                await _vpnConnectionManager.CancelPauseAsync(false);
            }

            // Updated before TryChangeVpnState, so the next event compares against this network.
            _lastNetworkId = networkDetails.NetworkId;
            
            // After an intentional VPN state change, repeated events for the same network leave
            // the state alone. A new network, or a change that was not intentional, re-evaluates
            // it.
            if (!_isStateChangedWithIntent || hasNetworkChanged)
            {
                await TryChangeVpnState();
            }
            
            
        }

        public async Task HandleAsync(TrustedNetworksChanged message, CancellationToken cancellationToken)
        {
            // If the new trusted list covers the current Wi-Fi, the VPN is disconnected and any
            // pause is cancelled. Passing true skips a second trust lookup. Otherwise a connect is
            // attempted, which CanAutoConnect still gates.
            if (_wifiManager.IsCurrentWifiTrusted(message.NewTrustedNetworks))
            {
                await Disconnect(true);
                await _vpnConnectionManager.CancelPauseAsync(false);
            }
            else
            {
                await TryAutoConnect();
            }
        }

        public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
        {
            _isLoggedIn = true;
            // Seeds the last network from the Wi-Fi SSID before the first attempt.
            _lastNetworkId = _wifiManager.GetWiFiSsid();
            await TryAutoConnect();
        }

        public Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
        {
            _isLoggedIn = false;
            return  Task.CompletedTask;
        }

        public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            _isStateChangedWithIntent = message.IsDoneWithIntent;
            return  Task.CompletedTask;
        }

        public async Task Initialize()
        {
            // Until this completes, _autoconnectLocation is null and any attempt falls back to the
            // fastest location.
            _autoconnectLocation = await _settingsStorage.GetAutoConnectLocation();
        }
        
        private async Task TryAutoConnect()
        {
            using (await _asyncLock.LockAsync())
            {
                // Any failed precondition ends the attempt, with its reason already logged.
                if (!await CanAutoConnect())
                {
                    return;
                }

                Option<Location> location = await GetAutoConnectLocation();
                if (location.HasValue)
                {
                    await Connect(location.Value);
                }
                else
                {
                    // Fallback: subscribers are notified, the fastest optimal location is saved as
                    // the new auto-connect location and then used. The _autoconnectLocation field
                    // itself is not assigned here.
                    AutoConnectFail?.Invoke(this, EventArgs.Empty);
                    var fastestLocation = new OptimalLocation(OptimalLocationType.Fastest);
                    await _settingsStorage.SaveAutoConnectLocation(fastestLocation);
                    await Connect(fastestLocation);
                }
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, so only the first unmet condition is
        /// logged. For example, a user who is logged out and offline logs only "user not logged
        /// in".
        /// </summary>
        private async Task<bool> CanAutoConnect()
        {
            if (!_isLoggedIn)
            {
                LogAutoConnectSkip("user not logged in");
                return false;
            }

            if (!_isAutoConnectOn)
            {
                LogAutoConnectSkip("auto connect is off");
                return false;
            }

            if (!(await _network.IsAvailableAsync()))
            {
                LogAutoConnectSkip("network unavailable");
                return false;
            }

            if (await _wifiManager.IsCurrentWifiTrusted())
            {
                LogAutoConnectSkip("current wifi is trusted");
                return false;
            }

            if (!(await _subscriptionManager.IsSubscriptionValid(true)))
            {
                LogAutoConnectSkip("subscription is invalid");
                return false;
            }

            // Only a VPN state of exactly Disconnected passes; every other state skips.
            if (!IsDisconnected())
            {
                LogAutoConnectSkip("vpn state is not disconnected");
                return false;
            }

            if (await IsAutoRecoveryEnabled())
            {
                LogAutoConnectSkip("auto recovery enabled");
                return false;
            }

            return true;
        }

        private bool IsDisconnected()
        {
            return _vpnConnectionManager.VpnState == VpnState.Disconnected;
        }

        private async Task Disconnect(bool? isCurrentWifiTrusted)
        {
            // A null argument means trust is looked up now; TrustedNetworksChanged passes true
            // because it has just checked.
            bool isTrusted = isCurrentWifiTrusted ?? await _wifiManager.IsCurrentWifiTrusted();

            // Disconnects only when the VPN is not Disconnected, auto-connect is on and the Wi-Fi
            // is trusted; any other combination does nothing.
            if (_vpnConnectionManager.VpnState == VpnState.Disconnected || !_isAutoConnectOn || !isTrusted)
            {
                return;
            }

            await _vpnConnectionManager.Disconnect(VpnEvents.ConnectionChangeIntent.AutoConnect, false, ConnectionReason.AutoConnect);
        }

        private async Task Connect(Location location)
        {
            // A Disabled VPN is left alone even after all checks have passed.
            if (_vpnConnectionManager.VpnState == VpnState.Disabled)
            {
                return;
            }
            
            await _vpnConnectionManager.Connect(location, VpnEvents.ConnectionChangeIntent.AutoConnect, ConnectionReason.AutoConnect);
        }

        private async Task<Option<Location>> GetAutoConnectLocation()
        {
            try
            {
                if(_autoconnectLocation == null)
                {
                    _logger.Error("Auto connect location is not set");
                    return Option<Location>.None;
                }

                // Optimal locations skip validation and are returned as stored.
                if (_autoconnectLocation.IsOptimal)
                {
                    return _autoconnectLocation;
                }

                // The validator may raise NeedToSaveNewLocation, which OnNeedToSaveNewLocation
                // then persists.
                return await _locationValidator.GetValidatedLocation(_autoconnectLocation, PresetLocationType.AutoConnect);
            }
            catch (DomainException ex) when (ex.DomainType == DomainExceptionTypes.InvalidLocation)
            {
                // Only InvalidLocation domain errors become None, which leads to the fallback.
                // Other exceptions propagate out of TryAutoConnect.
                _logger.Error(ex, "Failed to get auto-connect location.");
                return Option<Location>.None;
            }
        }

        private async Task TryChangeVpnState()
        {
            // From Disconnected a connect is attempted. From any other state only Disconnect is
            // called, and it acts only on trusted Wi-Fi with auto-connect on.
            if (IsDisconnected())
            {
                await TryAutoConnect();
            }
            else
            {
                await Disconnect(null);
            }
        }

        private void SubscribeToEvents()
        {
            _locationValidator.NeedToSaveNewLocation += OnNeedToSaveNewLocation;
        }

        private async void OnNeedToSaveNewLocation(object sender, NewValidatedLocationEventArgs e)
        {
            // The event also carries entries for other preset types, so only auto-connect entries
            // are saved here.
            if (e.LocationType != PresetLocationType.AutoConnect)
            {
                return;
            }
            await _settingsStorage.SaveAutoConnectLocation(e.Location);
        }

        private async Task<bool> IsAutoRecoveryEnabled()
        {
            return await _connectionAutoRecoveryStorage.IsAutoRecoveryEnabled();
        } 

        private static bool IsChangedToTrustedNetwork(bool isCurrentWifiTrusted, bool hasNetworkChanged, NetworkConnectionDetails networkDetails)
        {
            // True only when the network is trusted, different from the last one and of type WiFi.
            // For example, a trusted network that changed but is of any other type gives false.
            return isCurrentWifiTrusted &&
                   hasNetworkChanged &&
                   networkDetails.NetworkType == Utilities.Network.NetworkTypeValue.WiFi;
        }

        private static void LogAutoConnectSkip(string reason)
        {
            _logger.Info($"Skipping out connect, reason: {reason}");
        }
    }
}
