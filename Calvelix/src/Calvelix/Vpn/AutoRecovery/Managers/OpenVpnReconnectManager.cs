/*
 * Reconnects an OpenVPN tunnel after the machine wakes from sleep. A Suspend power event is
 * checked under a lock. If the VPN is connected over OpenVPN TCP or UDP at that moment, a one-shot
 * subscription waits for the next non-Suspend power event. That event starts a second one-shot
 * wait for network availability, limited by a configured timeout. When the network is available,
 * the recent location is reconnected unless the VPN is already connected or connecting. Both
 * pending subscriptions are kept in fields, so a repeated suspend replaces the earlier chain.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.PowerProfile.Events;
using Calvelix.Common.PowerProfile.Models;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.Messaging.Reactive;
using Calvelix.Utilities;
using Calvelix.Utilities.Reactive;
using Calvelix.Vpn.Connection.Options;
using NLogger = NLog.ILogger;
using NLogManager = NLog.LogManager;

namespace Calvelix.Vpn.AutoRecovery.Managers
{
    public class OpenVpnReconnectManager :
        IHandle<PowerStateChanged>
    {
        private static readonly NLogger _logger = NLogManager.GetCurrentClassLogger();

        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly OpenVpnOptions _options;
        /// <summary>
        /// Serializes suspend handling, so overlapping Suspend events cannot both pass the check
        /// and install subscriptions at once.
        /// </summary>
        private readonly AsyncLock _lock = new();

        /// <summary>
        /// One-shot wait for the machine to wake. It is replaced on each qualifying suspend.
        /// </summary>
        private IDisposable? _reconnectSubscription;
        /// <summary>
        /// One-shot wait for the network after wake. It is assigned from the wake callback, outside
        /// the lock.
        /// </summary>
        private IDisposable? _networkSubscription;

        public OpenVpnReconnectManager(
            IVpnConnectionManager vpnConnectionManager,
            IEventAggregator eventAggregator,
            OpenVpnOptions options)
        {
            _vpnConnectionManager = vpnConnectionManager;
            _eventAggregator = eventAggregator;
            _options = options;
        }

        public async Task HandleAsync(PowerStateChanged message, CancellationToken cancellationToken)
        {
            _logger.Info($"Handling power state changed to {message.State}");

            // Only Suspend starts the flow. Wake events are picked up by the subscription built
            // below, not here.
            if (message.State != PowerState.Suspend)
            {
                return;
            }

            await HandleInactiveMachineState();
        }

        private async Task HandleInactiveMachineState()
        {
            using (await _lock.LockAsync())
            {
                // State is checked at suspend time, before sleep can affect the tunnel. A VPN that
                // was not connected before sleep is not restored afterwards.
                if (!IsReconnectRequiredAfterMachineActivated())
                {
                    return;
                }

                // Disposing the earlier subscriptions means two suspends before a wake set up only
                // one reconnect chain.
                _reconnectSubscription?.Dispose();
                _networkSubscription?.Dispose();

                // Take(1) completes after the first power event whose state is anything other than
                // Suspend.
                _reconnectSubscription = _eventAggregator
                    .Observe<PowerStateChanged>()
                    .Where(a => a.State != PowerState.Suspend)
                    .Take(1)
                    .Subscribe(a => WaitForNetworkToReconnect());
            }
        }

        private void WaitForNetworkToReconnect()
        {
            // If no available-network event arrives within ReconnectAfterSleepTimeout of
            // subscribing, Timeout raises TimeoutException. Catch then swaps in an empty sequence,
            // so the chain completes without calling Reconnect and without an error.
            _networkSubscription = _eventAggregator
                .Observe<NetworkAvailabilityChanged>()
                .Where(a => a.IsAvailable)
                .Take(1)
                .Timeout(_options.ReconnectAfterSleepTimeout)
                .Catch((TimeoutException _) => OnNetworkTimeoutOccurred())
                .SubscribeSafeAsync(_ => Reconnect());
        }

        private async Task Reconnect()
        {
            // State is read again here because it may have changed between the suspend and the
            // network returning.
            var vpnState = _vpnConnectionManager.VpnState;

            if (vpnState is VpnState.Connected or VpnState.Connecting)
            {
                _logger.Info($"Already {vpnState} skipping reconnect");
                return;
            }

            // ConnectAfterSleep and ReconnectAfterDrop tell the connection manager what kind of
            // reconnect this is.
            await _vpnConnectionManager.ConnectToRecentLocation(
                ConnectionChangeIntent.ConnectAfterSleep,
                ConnectionReason.ReconnectAfterDrop);
        }

        private bool IsReconnectRequiredAfterMachineActivated()
        {
            if (_vpnConnectionManager.VpnState != VpnState.Connected)
            {
                _logger.Info("Skipping reconnect after activated: not connected");
                return false;
            }

            if (!IsCurrentProtocolOpenVpn())
            {
                _logger.Info("Skipping reconnect after activated: not open vpn protocol");
                return false;
            }

            return true;
        }

        private bool IsCurrentProtocolOpenVpn()
        {
            var vpnProtocol = _vpnConnectionManager.GetCurrentVpnProtocol();
            // Any protocol other than these two values makes the suspend check skip the reconnect.
            return vpnProtocol is VpnProtocol.OpenVpnTcp or VpnProtocol.OpenVpnUdp;
        }

        private static IObservable<NetworkAvailabilityChanged> OnNetworkTimeoutOccurred()
        {
            _logger.Info("Skipping reconnect: network available was not received within expected time range");
            return Observable.Empty<NetworkAvailabilityChanged>();
        }
    }
}
