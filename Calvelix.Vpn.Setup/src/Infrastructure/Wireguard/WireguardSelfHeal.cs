/*
 * Keeps a WireGuard connection alive by reacting to failed network checks while connected. Each
 * WireGuard state change records the last location and subscribes this class to the network
 * availability observer while connected, or unsubscribes otherwise. When a check reports no
 * network, SelfHeal alternates between two strategies. The first resolves a new anycast endpoint
 * and reconnects with it. The second checks the key pair and reconnects only if new keys had to be
 * generated. A shared cancellation token source stops a running attempt on logout or on any later
 * WireGuard state change.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Clients;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Computer;
using Calvelix.Domain.Errors;
using Calvelix.Domain.ExternalUserData;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.DnsResolving;
using Calvelix.Infrastructure.Network;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Wireguard
{
    public class WireguardSelfHeal : IListenVpnStateChange, IListenVpnErrorOccured, IListenUserLogout, IWireguardSelfHeal
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IAnalyticsController _analyticsController;
        private readonly ComputerState _computerState;
        private readonly IResolverViaAnycast _dnsResolver;
        private readonly IExternalUserData _externalUserData;
        private readonly IHelperWireguardClient _helperWireguardClient;
        private readonly IWireguardClient _mainWireguardClient;
        private readonly VpnNetworkAvailabilityObserver _networkAvailabilityObserver;
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly WireguardAnycast _wireguardAnycast;
        private readonly IWireguardConnection _wireguardConnection;
        private readonly WireguardKeys _wireguardKeys;
        /// <summary>
        /// Guards against overlapping attempts: set when a self-heal starts, cleared when it ends,
        /// by Reconnect before connecting, and by every WireGuard state change.
        /// </summary>
        private bool _isConnecting;
        /// <summary>
        /// Toggles on each self-heal so attempts alternate: first rotation, then blip handling,
        /// then rotation again, and so on.
        /// </summary>
        private bool _isStaticReconnected;
        private Location _lastLocation;
        /// <summary>
        /// Replaced at the start of each self-heal, so Cancel only reaches the attempt that is
        /// running at that moment.
        /// </summary>
        private CancellationTokenSource _listenNetworkChangesCancellationTokenSource = new CancellationTokenSource();

        public WireguardSelfHeal
        (
            IWireguardConnection wireguardConnection,
            WireguardKeys wireguardKeys,
            IHelperWireguardClient helperWgClient,
            IVpnConnectionManager vpnConnectionManager,
            IAnalyticsController analytics,
            IExternalUserData externalUserData,
            ComputerState computerState,
            IWireguardClient mainWgClient,
            WireguardAnycast wireguardAnycast,
            VpnNetworkAvailabilityObserver networkAvailabilityObserver,
            IResolverViaAnycast dnsResolver
        )
        {
            _wireguardConnection = wireguardConnection;
            _wireguardKeys = wireguardKeys;
            _helperWireguardClient = helperWgClient;
            _vpnConnectionManager = vpnConnectionManager;
            _analyticsController = analytics;
            _externalUserData = externalUserData;
            _computerState = computerState;
            _mainWireguardClient = mainWgClient;

            _wireguardAnycast = wireguardAnycast;
            _networkAvailabilityObserver = networkAvailabilityObserver;
            _dnsResolver = dnsResolver;
        }

        #region IListenUserLogout implementation members

        public void OnUserLoggedOut()
        {
            // Stops any endpoint resolution loop still running, so it does not go on retrying
            // after logout.
            _listenNetworkChangesCancellationTokenSource.Cancel();
        }

        #endregion

        #region IListenVpnErrorOccured implementation members

        public async void OnVpnErrorOccured(VpnErrorOccuredEventArgs args)
        {
            // Only this error code leads to a key check; every other error is ignored here.
            if (args.ErrorCode == 87712)
            {
                await _wireguardKeys.CheckKeys(false, _mainWireguardClient, CancellationToken.None);
            }
        }

        #endregion

        #region IListenVpnStateChange implementation members

        public void OnVpnStateChange(VpnStateChangedEventArgs args)
        {
            if (args.CurrentProtocol != VpnProtocol.WireGuard)
            {
                return;
            }

            // Any WireGuard state change, including one caused by this class reconnecting, ends a
            // pending resolution loop.
            _listenNetworkChangesCancellationTokenSource.Cancel();

            _isConnecting = false;
            if (args.Location.HasValue)
            {
                _lastLocation = args.Location.Value;
            }

            if (args.State == VpnState.Connected)
            {
                // A reconnect can raise several Connected changes in a row, so the same handler
                // may be added more than once.
                _networkAvailabilityObserver.OnNetworkCheck += NetworkChecker_OnNetworkChecked;
            }
            else
            {
                _networkAvailabilityObserver.OnNetworkCheck -= NetworkChecker_OnNetworkChecked;
            }
        }

        #endregion

        public event EventHandler OnSelfHealFinished;

        /// <summary>
        /// Runs on every network check, but only a failed one starts a self-heal; ShouldSelfHeal
        /// then filters out overlapping and ineligible cases.
        /// </summary>
        private async void NetworkChecker_OnNetworkChecked(object sender, bool isConnected)
        {
            if (!isConnected)
            {
                await SelfHeal();
            }
        }

        private bool ShouldSelfHeal()
        {
            // Self-heal is skipped while an attempt is running, while the computer sleeps, before
            // any location is known, for dedicated IP locations, and when the anycast data is not
            // valid.
            return !_isConnecting && !_computerState.IsSleeping && _lastLocation != null &&
                   _lastLocation.Type != LocationType.DedicatedIp && _wireguardAnycast.IsAnycastValid;
        }

        private async Task SelfHeal()
        {
            if (ShouldSelfHeal())
            {
                _isConnecting = true;
                _listenNetworkChangesCancellationTokenSource = new CancellationTokenSource();

                // Example: a first failed check finds the flag false, sets it and rotates the
                // endpoint. A second failed check finds it true, clears it and runs
                // HandleBlipRequest.
                if (_isStaticReconnected)
                {
                    _isStaticReconnected = false;

                    try
                    {
                        await HandleBlipRequest(_listenNetworkChangesCancellationTokenSource.Token);
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e, "WGReconnect-HandleBlipRequest");
                    }
                }
                else
                {
                    _isStaticReconnected = true;
                    // Static locations still flip the flag but skip rotation, so for them every
                    // other failed check does nothing except raise OnSelfHealFinished.
                    if (!_lastLocation.IsStatic)
                    {
                        await RotateAnycastIpAndReconnect(_listenNetworkChangesCancellationTokenSource.Token);
                    }
                }

                // Raised after either branch, even when no reconnect happened because the location
                // was static, the keys were valid, or the attempt was cancelled.
                OnSelfHealFinished?.Invoke(this, EventArgs.Empty);

                _isConnecting = false;
            }
        }

        /// <summary>
        ///     We know for sure that IP has changed.
        /// </summary>
        private async Task RotateAnycastIpAndReconnect(CancellationToken token)
        {
            // Analytics are sent before resolution starts, so they are recorded even if the loop
            // is cancelled.
            TrackReconnectionEvent(VpnConnectionReconnectReason.IpAddressRotation);

            var endPoint = string.Empty;

            // Keep resolving until an IP other than the default one is returned
            while (string.IsNullOrEmpty(endPoint) || endPoint == _lastLocation.ResolvedIp)
            {
                // Cancellation is checked only here at the top of each pass. A pass that has
                // already started finishes its resolution and its one second delay first.
                if (token.IsCancellationRequested)
                {
                    return;
                }

                try
                {
                    // For a location with a transit hop, the transit's connection name is resolved
                    // instead of the location's own, and the current resolved IP is passed along.
                    endPoint = await _dnsResolver.WireguardAnycastResolve(_lastLocation.ResolvedIp,
                        _lastLocation.TransitLocation.HasValue
                            ? _lastLocation.TransitLocation.Value.ConnectionName
                            : _lastLocation.ConnectionName, token);
                }
                catch (Exception e)
                {
                    Logger.Error(e, "WGReconnect-DnsAnycast");
                    // A failed lookup counts as no result, so the loop simply tries again.
                    endPoint = string.Empty;
                }

                // Wait for DPI to react and reapply rules with new IP
                await Task.Delay(1000);
            }

            // This call only rebuilds _lastLocation with the new endpoint. It disconnects through
            // the connection manager only if building the location throws.
            await Disconnect(endPoint);
            await Reconnect(_lastLocation);
        }

        /// <summary>
        ///     Some random network flickering can occur - validate keys, but do not change anything
        /// </summary>
        private async Task HandleBlipRequest(CancellationToken token)
        {
            // Valid keys mean the outage is treated as a passing blip, and the tunnel is left as
            // it is.
            var isKeyPairValid = await _wireguardKeys.ValidateKeyPair(_helperWireguardClient);

            if (isKeyPairValid)
            {
                return;
            }

            TrackReconnectionEvent(VpnConnectionReconnectReason.ProblemSolving);

            await _wireguardKeys.GenerateNewKeyPair(true, _helperWireguardClient, token);
            await Reconnect(_lastLocation);
        }

        private async Task Disconnect(string endpoint)
        {
            try
            {
                // Keeps the location's shape: a location with a transit hop becomes a
                // DoubleLocation, any other becomes a plain Location. Either way it carries the
                // new endpoint.
                _lastLocation = _lastLocation.TransitLocation.HasValue
                    ? new DoubleLocation(_lastLocation, endpoint)
                    : new Location(_lastLocation, endpoint);
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "WGReconnect-SetNewEndpoint");

                await _vpnConnectionManager
                    .Disconnect("WireGuardSelfHeal.Disconnect.ExceptionAtDnsLookup", false,
                        ConnectionReason.Regular);
            }
        }

        private async Task Reconnect(Location lastLocation)
        {
            try
            {
                // Cleared before connecting so the Connected state change that follows, and later
                // network checks, are not blocked by this attempt.
                _isConnecting = false;
                await _wireguardConnection.Connect(lastLocation);

                var externalUserData = await _externalUserData.GetExternalUserData();
            }
            catch (DomainException exception)
            {
                Logger.Error(exception, "WGReconnect-ReconnectAfterIpRotation");
            }
        }

        private void TrackReconnectionEvent(string reason)
        {
            // All three events are fire-and-forget, so analytics never delay or fail the
            // reconnect.
            _analyticsController.TriggerEvent(TrackingEvents.WireguardReconnect, reason).Forget();
            _analyticsController.TriggerVpnStateEvent(TrackingEvents.Reconnect, TrackingOutcome.VpnStage).Forget();

            _analyticsController.TriggerVpnStateEvent(TrackingEvents.ConnectionAttempt, TrackingOutcome.VpnStage,
                null, true, false).Forget();
        }
    }
}
