/*
 * Bridges two VPN-side sources into the event aggregator. Exit location state changes are wrapped
 * into ExitLocationStateChanged messages carrying the current and previous multi-hop state and the
 * location. Messages from the VPN message bridge client are forwarded as they arrive. Both kinds
 * are published on the UI thread, and nothing is published until SubscribeToEvents attaches the
 * handlers.
 */
using Autofac;
using Caliburn.Micro;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Infrastructure.ApplicationCommunication.Clients;
using Calvelix.Infrastructure.SoftwareDefinedNetwork;

namespace Calvelix.Application.EventSubscriptions
{
    public class VpnConnectionEvents : EventBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IExitLocationStateObserver _exitLocationStateObserver;
        private readonly IVpnMessageBridgeClient _vpnMessageBridgeClient;

        public VpnConnectionEvents(
            IComponentContext context,
            IEventAggregator eventAggregator,
            IExitLocationStateObserver exitLocationStateObserver,
            IVpnMessageBridgeClient vpnMessageBridgeClient) 
            : base(context)
        {
            _eventAggregator = eventAggregator;
            _exitLocationStateObserver = exitLocationStateObserver;
            _vpnMessageBridgeClient = vpnMessageBridgeClient;
        }

        public override void SubscribeToEvents()
        {
            _exitLocationStateObserver.StateChanged += OnExitLocationStateChanged;
            _vpnMessageBridgeClient.MessagePublished += OnVpnServiceMessagePublished;
        }

        private void OnVpnServiceMessagePublished(object sender, object message)
        {
            // The message object is published unchanged, so subscribers receive whatever concrete
            // type the bridge client produced; the returned task is not awaited.
            _eventAggregator.PublishOnUIThreadAsync(message);
        }

        private void OnExitLocationStateChanged(object sender, ExitLocationStateChangedEventArgs e)
        {
            // The event args are copied into a domain message, so subscribers do not depend on the
            // observer's event args type.
            _eventAggregator.PublishOnUIThreadAsync(new ExitLocationStateChanged(e.MultiHopState, e.PreviousMultiHopState, e.Location));
        }
    }
}
