/*
 * Routes VPN connect, disconnect and state queries to either an OpenVPN or a WireGuard connection,
 * and builds an ordered queue of connection attempts that is worked through one entry at a time as
 * attempts fail. Connect fills the queue from the location type, the blocked-port state and the
 * stored protocol setting, then runs only the head; each later entry is started by the error
 * handler when an inner connection, or the attempt itself, reports an error. Events from both
 * inner connections are funnelled through this class, so subscribers see one stream whatever the
 * protocol. CurrentVpn, the queue, the last state args and the protocol fields are shared state,
 * changed by connects, state queries and aggregator messages.
 */
using Caliburn.Micro;
using FluentResults;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN.Events;
using Calvelix.Infrastructure.Networking.CleanWeb;
using Calvelix.Utilities;
using Calvelix.Utilities.Functional;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Domain.VPN
{
    public class CompositeVpnConnection : ICompositeVpnConnection,
                                          ICurrentProtocolProvider,
                                          IHandle<VpnProtocolChanged>,
                                          IHandle<CleanWebChanged>
    {
        /// <summary>
        /// Raised only when an error is not retried: its code is 1001, or no queued attempt
        /// remains.
        /// </summary>
        public event EventHandler<VpnErrorOccuredEventArgs>? VpnErrorOccured;
        /// <summary>
        /// Raised for every error from either inner connection or from a failed attempt, before the
        /// retry decision is made.
        /// </summary>
        public event EventHandler<VpnErrorOccuredEventArgs>? VpnErrorOccuredOnConnectionAttempt;
        public event EventHandler<VpnStateChangedEventArgs>? VpnStateChanged;
        /// <summary>
        /// Sender is always this composite rather than the inner connection that reported the
        /// value.
        /// </summary>
        public event EventHandler<int>? VpnStatePercentageChanged;

        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly IOpenVpnConnection _openVpnConnection;
        private readonly IWireguardConnection _wireguardConnection;
        private readonly ISettingsStorage _settingsStorage;
        private readonly IAnalyticsController _analyticsController;
        private readonly IRestrictedModeState _restrictedModeState;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Guards _connectActions between building the queue and taking the next entry in the error
        /// handler, which runs outside _asyncLock.
        /// </summary>
        private readonly AsyncLock _retryActionsLock = new();
        /// <summary>
        /// Serialises Connect and ConnectManually so two connect calls cannot interleave their
        /// queue changes.
        /// </summary>
        private readonly AsyncLock _asyncLock = new();

        /// <summary>
        /// Last OpenVPN variant recorded, used to report TCP or UDP when the selected protocol is
        /// Automatic.
        /// </summary>
        private VpnProtocol _currentOpenVpnProtocol;
        /// <summary>
        /// Set only from VpnProtocolChanged messages; until the first one arrives it holds the
        /// enum's default value.
        /// </summary>
        private VpnProtocol _currentlySelectedProtocolType;
        /// <summary>
        /// Pending attempts in order. The head is removed before it runs, so the list holds only
        /// attempts not yet started.
        /// </summary>
        private readonly List<Func<Task>> _connectActions = new();
        private bool _isCleanWebOn;
        /// <summary>
        /// Last state raised by either connection; a Disconnected value here takes precedence in
        /// GetCurrentVpnProtocol.
        /// </summary>
        private VpnStateChangedEventArgs _lastVpnStateArgs;
        /// <summary>
        /// Queue length when the first attempt started, reported as TotalAttemptCount by every
        /// attempt of that connect.
        /// </summary>
        private int _totalAttemptCount;

        /// <summary>
        /// Null until a protocol is first chosen; Disconnect handles that case by disconnecting
        /// both connections.
        /// </summary>
        private IVpnConnection CurrentVpn { get; set; }

        public CompositeVpnConnection(IOpenVpnConnection openVpnConnection,
                                      IEventAggregator eventAggregator,
                                      ISettingsStorage settingsStorage,
                                      IAnalyticsController analyticsController,
                                      IRestrictedModeState restrictedModeState,
                                      IWireguardConnection wireguardConnection)
        {
            _openVpnConnection = openVpnConnection;
            _eventAggregator = eventAggregator;
            _settingsStorage = settingsStorage;
            _analyticsController = analyticsController;
            _restrictedModeState = restrictedModeState;
            _wireguardConnection = wireguardConnection;

            // Both connections stay subscribed for the composite's lifetime, so events from the
            // inactive one are forwarded too.
            SubscribeToEvents(_openVpnConnection);
            SubscribeToEvents(_wireguardConnection);
        }

        public async Task Connect(Location location, ServiceCredentials credentials, CancellationToken token)
        {
            using (await _asyncLock.LockAsync())
            {
                token.ThrowIfCancellationRequested();
                await PrepareConnectMethods(location, credentials, token);

                // A cancel that arrives while the queue is being built stops here, before any
                // attempt runs.
                token.ThrowIfCancellationRequested();

                // An empty queue, e.g. Automatic with all three ports blocked, means no attempt
                // and no event.
                if (_connectActions.Any())
                {
                    // Only the first attempt runs here; later ones are started by
                    // RaiseOnVpnErrorOccured.
                    await InvokeFirstConnectionAttempt();
                }
            }
        }

        public virtual async Task ConnectManually(ManualLocation location)
        {
            using (await _asyncLock.LockAsync())
            {
                // Clearing the queue keeps an error from the manual connection from falling
                // through to a queued retry of an earlier connect.
                _connectActions.Clear();

                // Called before CurrentVpn changes, so it targets the previously active
                // connection.
                await Disconnect();
                // For a protocol that is neither WireGuard nor OpenVPN, CurrentVpn keeps its
                // previous value.
                UpdateCurrentVpnByProtocol(location.Protocol);
                await CurrentVpn.Connect(location);
            }
        }

        public async Task Disconnect(bool isReconnectAfterDrop = false)
        {
            _analyticsController.TriggerNonInteractiveEvent("CompositeDisconnect").Forget();

            if (CurrentVpn == _wireguardConnection)
            {
                await _wireguardConnection.Disconnect(isReconnectAfterDrop);
            }
            else if (CurrentVpn == _openVpnConnection)
            {
                await _openVpnConnection.Disconnect(isReconnectAfterDrop);
            }
            else
            {
                // Reached when CurrentVpn is still null, so neither connection can be left up.
                await _openVpnConnection.Disconnect(isReconnectAfterDrop);
                await _wireguardConnection.Disconnect(isReconnectAfterDrop);
            }
        }

        public async Task<VpnStateChangedEventArgs> GetCurrentConnectionState()
        {
            // WireGuard is checked first, so if both report a non-disconnected state, WireGuard
            // wins.
            var wgState = await _wireguardConnection.GetCurrentConnectionState();
            if (wgState is { State: not VpnState.Disconnected })
            {
                UpdateCurrentVpnByProtocol(VpnProtocol.WireGuard);
                return new VpnStateChangedEventArgs(wgState.State, 
                                                    wgState.CurrentProtocol, 
                                                    wgState.Location,
                                                    connectionReason: wgState.ConnectionReason);
            }

            var openVpnState = await _openVpnConnection.GetCurrentConnectionState();
            if (openVpnState is { State: not VpnState.Disconnected })
            {
                UpdateCurrentVpnByProtocol(openVpnState.CurrentProtocol);
                return new VpnStateChangedEventArgs(openVpnState.State, 
                                                    openVpnState.CurrentProtocol,
                                                    openVpnState.Location,
                                                    connectionReason: openVpnState.ConnectionReason);
            }

            // Both are disconnected, so the protocol comes from the last Disconnected state or the
            // user's selection.
            var currentVpnProtocol = GetCurrentVpnProtocol();
            UpdateCurrentVpnByProtocol(currentVpnProtocol);

            return new VpnStateChangedEventArgs(VpnState.Disconnected, currentVpnProtocol, Option<Location>.None);
        }

        public VpnProtocol GetCurrentVpnProtocol()
        {
            return GetCurrentVpnProtocol(CurrentVpn, _currentlySelectedProtocolType);
        }

        private async Task InvokeFirstConnectionAttempt()
        {
            // Counted before the head is removed, e.g. Automatic with no blocked port gives 3, and
            // the first attempt reports 1 of 3.
            _totalAttemptCount = _connectActions.Count;
            var attemptAction = _connectActions.FirstOrDefault();
            // Removing before invoking means the error handler always finds the next attempt at
            // the head.
            _connectActions.Remove(attemptAction);
            if (attemptAction != null)
            {
                await attemptAction();
            }
        }

        private async Task PrepareConnectMethods(Location location,
                                                 ServiceCredentials credentials,
                                                 CancellationToken token)
        {
            using (await _retryActionsLock.LockAsync())
            {
                _connectActions.Clear();
                token.ThrowIfCancellationRequested();
                // Custom locations take precedence; the restricted branch applies only while some
                // OpenVPN port alternative is still open, otherwise the regular setting decides.
                if (location.Type == LocationType.Custom)
                {
                    PrepareCustomConnectMethods(location, credentials, token);
                }
                else if (location.Type == LocationType.Obfuscated && _restrictedModeState.AreAllOpenVpnPortAlternativesBlocked == false)
                {
                    PrepareRestrictedConnectMethods(location, credentials, token);
                }
                else
                {
                    await PrepareRegularConnectMethods(location, credentials, token);
                }
            }
        }

        /// <summary>
        /// Location has been chosen by user through custom configs page, forcing Wireguard protocol.
        /// No retry methods needed.
        /// </summary>
        private void PrepareCustomConnectMethods(Location location, ServiceCredentials credentials, CancellationToken token)
        {
            // The queue was just cleared, so this single attempt is numbered 1.
            AddRetryConnectMethod(location, credentials, VpnProtocol.WireGuard, _connectActions.Count + 1, token);
        }

        /// <summary>
        /// In case target port is restricted we force obf. server and prepare two retry methods with OpenVpn TCP protocol.
        /// </summary>
        private void PrepareRestrictedConnectMethods(Location location, ServiceCredentials credentials, CancellationToken token)
        {
            // Two identical TCP attempts numbered 1 and 2, so one failure is retried once on the
            // same protocol.
            AddRetryConnectMethod(location, credentials, VpnProtocol.OpenVpnTcp, _connectActions.Count + 1, token);
            AddRetryConnectMethod(location, credentials, VpnProtocol.OpenVpnTcp, _connectActions.Count + 1, token);
        }

        /// <summary>
        /// Method uses settings storage to get currently selected VPN protocol. If automatic protocol is selected it prepares
        /// methods for all of available protocols, if single protocol is chosen it prepares only one method.
        /// </summary>
        private async Task PrepareRegularConnectMethods(Location location, ServiceCredentials credentials, CancellationToken token)
        {
            var protocolType = await _settingsStorage.GetVpnProtocol();
            // Any value not listed adds nothing, leaving the queue empty so Connect starts no
            // attempt.
            switch (protocolType)
            {
                case VpnProtocol.Automatic:
                    PrepareAutomaticProtocol(location, credentials, token);
                    break;
                case VpnProtocol.OpenVpnUdp:
                    AddRetryConnectMethod(location, credentials, VpnProtocol.OpenVpnUdp, _connectActions.Count + 1, token);
                    break;
                case VpnProtocol.OpenVpnTcp:
                    AddRetryConnectMethod(location, credentials, VpnProtocol.OpenVpnTcp, _connectActions.Count + 1, token);
                    break;
                case VpnProtocol.WireGuard:
                    AddRetryConnectMethod(location, credentials, VpnProtocol.WireGuard, _connectActions.Count + 1, token);
                    break;
            }
        }

        /// <summary>
        /// Method determines in which order VPN protocols are tried in "Automatic" setting:
        /// WireGuard, then OpenVpn TCP, then OpenVpn UDP, skipping each protocol whose port is blocked.
        /// Each next protocol is used when the previous one fails.
        /// </summary>
        private void PrepareAutomaticProtocol(Location location, ServiceCredentials credentials, CancellationToken token)
        {
            // E.g. WireGuard blocked, TCP and UDP open: the queue becomes TCP as attempt 1 and UDP
            // as attempt 2.
            if (!_restrictedModeState.IsWireGuardPortBlocked)
            {
                AddRetryConnectMethod(location, credentials, VpnProtocol.WireGuard, _connectActions.Count + 1, token);
            }

            if (!_restrictedModeState.IsOpenVpnTcpPortBlocked)
            {
                AddRetryConnectMethod(location, credentials, VpnProtocol.OpenVpnTcp, _connectActions.Count + 1, token);
            }

            if (!_restrictedModeState.IsOpenVpnUdpPortBlocked)
            {
                AddRetryConnectMethod(location, credentials, VpnProtocol.OpenVpnUdp, _connectActions.Count + 1, token);
            }
        }

        /// <summary>
        /// attemptCount is captured when the entry is built, while _totalAttemptCount is read when
        /// it runs, after InvokeFirstConnectionAttempt has set it.
        /// </summary>
        private void AddRetryConnectMethod(Location location, ServiceCredentials credentials, VpnProtocol protocol, int attemptCount, CancellationToken token)
        {
            _connectActions.Add(async () =>
            {
                try
                {
                    // A cancelled token throws into the catch below, which queues the next
                    // attempt; that one throws too, so the whole queue drains and VpnErrorOccured
                    // is finally raised.
                    token.ThrowIfCancellationRequested();

                    var currentAttemptStartedEvent = new VpnConnectionAttemptStarted
                    {
                        AttemptNr = attemptCount,
                        TotalAttemptCount = _totalAttemptCount,
                        Protocol = protocol,
                    };

                    // Published before CurrentVpn switches to the attempt's protocol.
                    await _eventAggregator.PublishOnUIThreadAsync(currentAttemptStartedEvent, token);

                    UpdateCurrentVpnByProtocol(protocol);
                    SendConnectionAttemptAnalytic(protocol, attemptCount);
                    // Read on each attempt, so a CleanWebChanged between attempts applies to the
                    // next one.
                    var cleanwebServers = _isCleanWebOn ? CleanWebServers.CleanWebDomains.ToList() : new();
                    await CurrentVpn.Connect(location, credentials, cleanwebServers, protocol, attemptCount);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Error occurred during connection attempt");
                    // Thrown failures go through the same handler as errors reported by the
                    // connections, so code 1000 also advances the queue.
                    RaiseOnVpnErrorOccured(this, new VpnErrorOccuredEventArgs(1000, 
                                                                              ex.Message, 
                                                                              VpnState.Disconnected,
                                                                              protocol,
                                                                              Option<Location>.None));
                }
            });
        }

        private void SendConnectionAttemptAnalytic(VpnProtocol protocol, int attemptCount)
        {
            // E.g. selected Automatic, attempt 2 on WireGuard gives event "AutomaticProtocolRetry"
            // with parameter "WireGuard".
            var eventType = attemptCount == 1 ? "ProtocolInitialTry" : "ProtocolRetry";
            var eventName = $"{_currentlySelectedProtocolType}{eventType}";
            var protocolName = protocol.ToString();

            _analyticsController.TriggerNonInteractiveEvent(eventName, protocolName).Forget();
        }

        private void RaiseOnVpnStateChanged(object sender, VpnStateChangedEventArgs e)
        {
            VpnStateChanged?.Invoke(sender, e);
            // Stored after handlers run, so a handler calling GetCurrentVpnProtocol still sees the
            // previous state.
            _lastVpnStateArgs = e;
        }

        /// <summary>
        /// Being async void, neither the raising connection nor a failing attempt waits for the
        /// retry this starts.
        /// </summary>
        private async void RaiseOnVpnErrorOccured(object sender, VpnErrorOccuredEventArgs e)
        {
            VpnErrorOccuredOnConnectionAttempt?.Invoke(sender, e);
            // Code 1001 skips the queue and goes straight to VpnErrorOccured.
            if (e.ErrorCode != 1001)
            {
                Func<Task>? attemptAction;
                using (await _retryActionsLock.LockAsync())
                {
                    // Taking and removing the head under the lock stops two concurrent errors from
                    // starting the same attempt.
                    attemptAction = _connectActions.FirstOrDefault();
                    _connectActions.Remove(attemptAction);
                }

                if (attemptAction != null)
                {
                    _analyticsController.TriggerNonInteractiveEvent("CompositeRetryReason", $"{e.ErrorCode}: {e.ErrorMessage}").Forget();
                    await attemptAction.Invoke();
                    // Once a retry starts, VpnErrorOccured is not raised for this error.
                    return;
                }
            }

            VpnErrorOccured?.Invoke(sender, e);
        }

        private void RaiseOnVpnStatePercentageChanged(object sender, int e)
        {
            VpnStatePercentageChanged?.Invoke(this, e);
        }

        public Task HandleAsync(CleanWebChanged message, CancellationToken cancellationToken)
        {
            // Only stored; it affects the DNS list of attempts started after this point.
            _isCleanWebOn = message.IsOn;
            return Task.CompletedTask;
        }

        public Task HandleAsync(VpnProtocolChanged message, CancellationToken cancellationToken)
        {
            // Changes analytics naming and protocol reporting, not the queue of a connect already
            // in progress.
            _currentlySelectedProtocolType = message.Protocol;
            return Task.CompletedTask;
        }

        private void SubscribeToEvents(IVpnConnection vpnConnection)
        {
            vpnConnection.VpnStateChanged += RaiseOnVpnStateChanged;
            vpnConnection.VpnErrorOccurred += RaiseOnVpnErrorOccured;
            vpnConnection.VpnStatePercentageChanged += RaiseOnVpnStatePercentageChanged;
        }

        private void UpdateCurrentVpnByProtocol(VpnProtocol protocol)
        {
            switch (protocol)
            {
                case VpnProtocol.WireGuard:
                    CurrentVpn = _wireguardConnection;
                    break;
                case VpnProtocol.OpenVpnTcp:
                case VpnProtocol.OpenVpnUdp:
                    CurrentVpn = _openVpnConnection;
                    break;
            }

            // Checked after the switch, so for Automatic the OpenVPN field is overwritten only if
            // OpenVPN is already current.
            if (CurrentVpn == _openVpnConnection)
            {
                _currentOpenVpnProtocol = protocol;
            }
        }

        private VpnProtocol GetCurrentVpnProtocol(IVpnConnection connection, VpnProtocol protocol)
        {
            // E.g. last state Disconnected on OpenVpnUdp returns UDP even if the selection has
            // since changed.
            if (_lastVpnStateArgs is { State: VpnState.Disconnected })
            {
                return _lastVpnStateArgs.CurrentProtocol;
            }

            if (protocol != VpnProtocol.Automatic)
            {
                return protocol;
            }

            // For Automatic, any connection other than WireGuard, null included, reports the last
            // recorded OpenVPN variant.
            return connection == _wireguardConnection
                    ? VpnProtocol.WireGuard
                    : _currentOpenVpnProtocol;
        }
    }
}
