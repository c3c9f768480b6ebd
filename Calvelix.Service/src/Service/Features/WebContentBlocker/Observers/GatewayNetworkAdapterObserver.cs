/*
 * Watches for network address changes while web content blocking is enabled. When the VPN is
 * connected and the system's main adapter shows a new unicast address, it sends an
 * ApplyGatewayNetworkAdapterChangeCommand through MediatR. WebContentBlockerStateChanged messages
 * drive the lifecycle: enabling subscribes to the change notifier and records the current main
 * adapter address, and disabling drops the subscription. Each change event is mapped to the
 * current main adapter and handled asynchronously. The last accepted address is kept in a field so
 * that repeated events for the same address are ignored.
 */
using MediatR;
using NLog;
using Calvelix.Infrastructure.Networking.NetworkAdapters;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Observers;
using Calvelix.Messaging;
using Calvelix.Service.Features.WebContentBlocker.Commands;
using Calvelix.Service.Features.WebContentBlocker.Events;
using Calvelix.Service.Features.WebContentBlocker.Providers;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Network;
using Calvelix.Utilities.Reactive;
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;

namespace Calvelix.Service.Features.WebContentBlocker.Observers
{
    public class GatewayNetworkAdapterObserver :
        IHandle<WebContentBlockerStateChanged>,
        IGatewayNetworkAdapterObserver,
        IDisposable
    {
        private readonly INetworkAdapterService _networkAdapterService;
        private readonly IMediator _mediator;
        private readonly IVpnConnectionStateProvider _vpnConnectionStateProvider;
        private readonly INetworkChangeNotifier _networkChangeNotifier;

        /// <summary>
        /// Non-null exactly while subscribed; SubscribeNetworkChanged checks it to avoid a second
        /// subscription, and UnsubscribeNetworkChanged resets it.
        /// </summary>
        private IDisposable _networkChangeSubscription;
        /// <summary>
        /// Baseline address compared by HandleNewAdapters; set on enable and on each accepted
        /// change, null when no main adapter was found, and left as is on disable.
        /// </summary>
        private IPAddress _mainAdapterIpv4Address;

        private static readonly NLog.Logger _logger = LogManager.GetCurrentClassLogger();

        public GatewayNetworkAdapterObserver(
            INetworkAdapterService networkAdapterService,
            IEventAggregator eventAggregator,
            IVpnConnectionStateProvider vpnConnectionStateProvider,
            IMediator mediator,
            INetworkChangeNotifier networkChangeNotifier)
        {
            _networkAdapterService = networkAdapterService;
            _mediator = mediator;
            _vpnConnectionStateProvider = vpnConnectionStateProvider;
            _networkChangeNotifier = networkChangeNotifier;
            eventAggregator.Subscribe(this, true);
        }

        public void Dispose()
        {
            UnsubscribeNetworkChanged();
        }

        public Task HandleAsync(WebContentBlockerStateChanged message, CancellationToken cancellationToken)
        {
            if (message.IsEnabled)
            {
                // A repeated enable keeps the existing subscription but still refreshes the
                // baseline address below to the adapter's address at that moment.
                SubscribeNetworkChanged();
                _mainAdapterIpv4Address = GetMainNetworkAdapterAddress();
            }
            else
            {
                UnsubscribeNetworkChanged();
            }
            return Task.CompletedTask;
        }

        private void SubscribeNetworkChanged()
        {
            if (_networkChangeSubscription is not null)
            {
                return;
            }

            // Every NetworkAddressChanged event triggers a fresh lookup of the main adapter, which
            // may be null, and the result is passed to HandleNewAdapters.
            _networkChangeSubscription = Observable
                .FromEventPattern<NetworkAddressChangedEventHandler, EventArgs>(
                    addHandler: a => _networkChangeNotifier.NetworkAddressChanged += a,
                    removeHandler: a => _networkChangeNotifier.NetworkAddressChanged -= a)
                .Select(_ => _networkAdapterService.GetSystemMainNetworkAdapter())
                .SubscribeSafeAsync(HandleNewAdapters);
        }

        private async Task HandleNewAdapters(NetworkInterface mainAdapter)
        {
            var vpnState = await _vpnConnectionStateProvider.GetVpnConnectionState();
            // Events are acted on only while the VPN reports Connected; otherwise they are dropped
            // and the baseline is not touched.
            if (mainAdapter != null &&
                vpnState.VpnState == VpnState.Connected)
            {
                var newUnicastIpv4Address = mainAdapter.GetAdapterUnicastAddress();
                if (_mainAdapterIpv4Address != null &&
                    _mainAdapterIpv4Address.Equals(newUnicastIpv4Address))
                {
                    return;
                }
                // The baseline is updated before the command is sent, so if the send throws, the
                // next event with this same address is still treated as already applied.
                _mainAdapterIpv4Address = newUnicastIpv4Address;
                _logger.Info($"Main network adapter is: {mainAdapter.Name}, Vpn is connected {vpnState.IsVpnConnected}");
                await _mediator.Send(new ApplyGatewayNetworkAdapterChangeCommand()
                {
                    UpdatedNetworkAdapterId = mainAdapter.GetIdAsGuid(),
                });
            }
        }

        private IPAddress GetMainNetworkAdapterAddress()
        {
            var mainNetworkAdapter = _networkAdapterService.GetSystemMainNetworkAdapter();
            if (mainNetworkAdapter is null)
            {
                return null;
            }

            return mainNetworkAdapter.GetAdapterUnicastAddress();
        }

        private void UnsubscribeNetworkChanged()
        {
            // Disposing the subscription detaches the handler from NetworkAddressChanged, and
            // nulling the field lets a later enable subscribe again; if not subscribed, this does
            // nothing.
            _networkChangeSubscription?.Dispose();
            _networkChangeSubscription = null;
        }
    }
}
