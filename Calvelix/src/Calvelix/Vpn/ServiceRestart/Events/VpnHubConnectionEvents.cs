/*
 * Bridges the VPN hub connector's .NET events onto the Caliburn.Micro event aggregator, so other
 * components can handle VPN service failures and availability changes as aggregator messages
 * instead of subscribing to the connector directly. Nothing is forwarded until SubscribeToEvents
 * attaches the four handlers. Each handler wraps its event arguments in a matching message type
 * and publishes it on the thread that raised the connector event.
 */
using System.ComponentModel;
using Autofac;
using Autofac.Features.AttributeFilters;
using Caliburn.Micro;
using Calvelix.Application.EventSubscriptions;
using Calvelix.Domain.Application.Events;
using Calvelix.Infrastructure.ApplicationCommunication.Managers;
using Calvelix.Infrastructure.Common.ServiceCommunication.Events;

namespace Calvelix.Vpn.ServiceRestart.Events
{
    [Localizable(false)]
    public class VpnHubConnectionEvents : EventBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IVpnHubConnector _vpnHubConnector;

        public VpnHubConnectionEvents(
            IComponentContext context,
            IEventAggregator eventAggregator,
            IVpnHubConnector vpnHubConnector)
            : base(context)
        {
            _eventAggregator = eventAggregator;
            _vpnHubConnector = vpnHubConnector;
        }

        /// <summary>
        /// Calling this more than once attaches every handler again, so each connector event would
        /// then be published once per call.
        /// </summary>
        public override void SubscribeToEvents()
        {
            _vpnHubConnector.ConnectionStartFailed += OnVpnServiceConnectionStartFailed;
            _vpnHubConnector.ConnectionRestartFailed += OnVpnServiceConnectionRestartFailed;
            _vpnHubConnector.ConnectionStatusChanged += OnVpnServiceConnectionStatusChanged;
            _vpnHubConnector.ReconnectFailed += OnVpnServiceReconnectFailed;
        }

        private void OnVpnServiceConnectionRestartFailed(object s, ServiceConnectionFailed e)
        {
            // Start, restart and reconnect failures all copy the same two fields from
            // ServiceConnectionFailed. Only the message type tells subscribers which of the three
            // operations failed.
            _eventAggregator.PublishOnCurrentThreadAsync(new VpnServiceConnectionRestartFailed
            {
                Exception = e.Exception,
                ConnectionState = e.ConnectionState
            });
        }

        private void OnVpnServiceConnectionStartFailed(object s, ServiceConnectionFailed e)
        {
            _eventAggregator.PublishOnCurrentThreadAsync(new VpnServiceConnectionStartFailed
            {
                Exception = e.Exception,
                ConnectionState = e.ConnectionState
            });
        }

        private void OnVpnServiceConnectionStatusChanged(object s, bool e)
        {
            // The connector's bool argument becomes IsConnected. A false value is what the routing
            // and notification managers react to.
            _eventAggregator.PublishOnCurrentThreadAsync(new VpnServiceAvailabilityChanged
            {
                IsConnected = e
            });
        }

        private void OnVpnServiceReconnectFailed(object s, ServiceConnectionFailed e)
        {
            _eventAggregator.PublishOnCurrentThreadAsync(new VpnServiceReconnectFailed
            {
                Exception = e.Exception,
                ConnectionState = e.ConnectionState
            });
        }
    }
}
