/*
 * Bridges operating-system network notifications and several domain observers onto the
 * Caliburn.Micro event aggregator. SubscribeToEvents first publishes the current availability,
 * then attaches handlers. On an address change, the handler announces the change, rechecks
 * availability asynchronously and republishes it. On an availability change, the handler
 * republishes the value the OS reports. In both cases, when the network is up and the VPN is
 * connected, the restriction mode is checked again. VPN network checks are compared against
 * _previousNetworkStatus so that only transitions are published. Domain provider events are
 * forwarded as aggregator messages.
 */
using Autofac;
using NLog;
using Calvelix.Domain.Network;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Resiliency.Events;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.Network;
using Calvelix.Infrastructure.Network.Events;
using Calvelix.Utilities;
using Calvelix.Utilities.Windows.Analytics;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Caliburn.Micro;

namespace Calvelix.Application.EventSubscriptions;

public class NetworkEvents : EventBase
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly INetworkObserver _networkObserver;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly VpnNetworkAvailabilityObserver _vpnNetworkAvailabilityObserver;
    private readonly IEventAggregator _eventAggregator;
    private readonly INetworkAvailabilityChecker _networkAvailabilityChecker;
    private readonly IRestrictionModeManager _restrictionModeManager;
    private readonly IAvailableDomainProvider _availableDomainProvider;
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly IRestrictedModeState _restrictedModeState;
    /// <summary>
    /// Last availability seen from the VPN network observer. It starts false, so a first report of
    /// false publishes nothing, while a first report of true publishes VpnHasNetworkChanged.
    /// </summary>
    private bool _previousNetworkStatus;

    public NetworkEvents(
        IComponentContext context,
        INetworkObserver networkObserver,
        IVpnConnectionManager vpnConnectionManager,
        IRestrictionModeManager restrictionModeManager,
        VpnNetworkAvailabilityObserver vpnNetworkAvailability,
        IEventAggregator eventAggregator,
        INetworkAvailabilityChecker networkAvailabilityChecker,
        IAvailableDomainProvider availableDomainProvider,
        IAnalyticsLogger analyticsLogger,
        IRestrictedModeState restrictedModeState
    ) : base(context)
    {
        _vpnConnectionManager = vpnConnectionManager;
        _networkObserver = networkObserver;
        _restrictionModeManager = restrictionModeManager;
        _vpnNetworkAvailabilityObserver = vpnNetworkAvailability;
        _eventAggregator = eventAggregator;
        _networkAvailabilityChecker = networkAvailabilityChecker;
        _availableDomainProvider = availableDomainProvider;
        _analyticsLogger = analyticsLogger;
        _restrictedModeState = restrictedModeState;
    }

    public override void SubscribeToEvents()
    {
        // Gives listeners a value before any OS event fires; this uses the synchronous check,
        // while the address handler below uses the async one.
        NotifyNetworkAvailabilityListeners(_networkAvailabilityChecker.IsAvailable());

        NetworkChange.NetworkAddressChanged += async (_, _) =>
        {
            // Announced before the availability check, so listeners hear of the change while the
            // async check is still pending.
            await _eventAggregator.PublishOnUIThreadAsync(new NetworkAddressChanged());
            var available = await _networkAvailabilityChecker.IsAvailableAsync();

            _logger.Info($"NetworkAddressChanged: {available}");
            NotifyNetworkAvailabilityListeners(available);

            // Restriction mode is rechecked only when both hold; for example, available true with
            // the VPN in any state other than Connected skips the check.
            if (available && _vpnConnectionManager.VpnState == VpnState.Connected)
            {
                try
                {
                    await _restrictionModeManager.CheckRestrictionMode();
                }
                catch (ObjectDisposedException exception)
                {
                    // Logged with the restriction state and not rethrown: nothing observes this
                    // async handler, so a rethrow would end the process.
                    _analyticsLogger.Error(exception, GetAdditionalData(nameof(NetworkAddressChanged)));
                }
            }
        };

        NetworkChange.NetworkAvailabilityChanged += async (_, e) =>
        {
            // Unlike the address handler, this trusts the availability the OS passes in rather
            // than asking the checker.
            _logger.Info($"NetworkAvailabilityChanged: {e.IsAvailable}");

            NotifyNetworkAvailabilityListeners(e.IsAvailable);

            if (e.IsAvailable && _vpnConnectionManager.VpnState == VpnState.Connected)
            {
                try
                {
                    await _restrictionModeManager.CheckRestrictionMode();
                }
                catch (ObjectDisposedException exception)
                {
                    _analyticsLogger.Error(exception, GetAdditionalData(nameof(NetworkAvailabilityChanged)));
                }
            }
        };

        _vpnNetworkAvailabilityObserver.OnNetworkCheck += async (_, message) =>
        {
            // Trace from false: reports true, true, false publish HasNetwork true, then nothing,
            // then HasNetwork false.
            if (_previousNetworkStatus != message.IsAvailable)
            {
                await _eventAggregator.PublishOnCurrentThreadAsync(
                    new VpnHasNetworkChanged { HasNetwork = message.IsAvailable }
                );
            }

            // Stored on every report, whether or not it changed.
            _previousNetworkStatus = message.IsAvailable;
        };

        _availableDomainProvider.OnRestrictedDomainMethodChanged += (_, args) =>
        {
            // The provider's event args are published as the message itself, without wrapping.
            _eventAggregator.PublishOnUIThreadAsync(args);
        };

        _availableDomainProvider.OnDefaultDomainAvailabilityChanged += async (_, e) =>
        {
            // Wraps the provider's bool in a message and publishes it on the current thread rather
            // than the UI thread.
            await _eventAggregator.PublishOnCurrentThreadAsync(new DefaultDomainAvailabilityChanged
                { IsDefaultDomainAvailable = e });
        };
    }

    private void NotifyNetworkAvailabilityListeners(bool available)
    {
        // The checker decides whether this report counts as a reconnect, and it is asked on every
        // notification, including the initial one from SubscribeToEvents.
        var isReconnect = _networkAvailabilityChecker.IsReconnect(available);

        _eventAggregator.PublishOnUIThreadAsync(new NetworkAvailabilityChanged
        {
            IsAvailable = available,
            IsReconnect = isReconnect
        });
    }

    private Dictionary<string, string> GetAdditionalData(string eventName)
    {
        // Analytics context for a failed restriction check: the event name plus network and
        // restriction flags, each rendered by bool.ToString as "True" or "False".
        return new Dictionary<string, string>
        {
            { "EventName", eventName },
            { "IsNetworkAVailable", _networkObserver.IsNetworkAvailable.ToString() },
            { "IsRestricted", _restrictedModeState.IsRestricted.ToString() },
            { "UseNoodleDomain", _restrictedModeState.IsDefaultDomainBlocked.ToString() },
            { "IsWireGuardPortBlocked", _restrictedModeState.IsWireGuardPortBlocked.ToString() },
            { "IsOpenVpnTcpPortBlocked", _restrictedModeState.IsOpenVpnTcpPortBlocked.ToString() },
            { "IsOpenVpnUdpPortBlocked", _restrictedModeState.IsOpenVpnUdpPortBlocked.ToString() }
        };
    }
}
