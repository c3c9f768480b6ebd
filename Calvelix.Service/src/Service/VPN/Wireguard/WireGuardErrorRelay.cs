/*
 * Relays WireGuard errors from the configuration and the connection hub onto the event aggregator
 * as WireguardErrorOccurredArgs, tagged with the current config's location. Subscription happens
 * in the constructor, so creating an instance is enough to start relaying, and no code here
 * unsubscribes. Publishing is not awaited, so exceptions from subscribers are not observed in
 * these handlers.
 */
using System;
using Calvelix.Messaging;
using Calvelix.Service.VPN.Wireguard.Configuration;
using Calvelix.ServiceContracts.VPN.Wireguard.Models;

namespace Calvelix.Service.VPN.Wireguard
{
    public class WireGuardErrorRelay
    {
        private readonly IWireGuardConfiguration _configuration;
        private readonly WireguardConnectionHub _wgConnectionHub;
        private readonly IEventAggregator _eventAggregator;

        public WireGuardErrorRelay(IWireGuardConfiguration configuration, WireguardConnectionHub wgConnectionHub, IEventAggregator eventAggregator)
        {
            _configuration = configuration;
            _wgConnectionHub = wgConnectionHub;
            _eventAggregator = eventAggregator;
            SubscribeToEvents();
        }

        private void SubscribeToEvents()
        {
            _configuration.OnWireGuardErrorOccurred += WireGuardConfigurationErrorOccurred;
            _wgConnectionHub.OnWireGuardInfrastructureFailure += WireGuardInfrastructureErrorOccurred;
        }

        private void WireGuardInfrastructureErrorOccurred(object sender, EventArgs e)
        {
            // Infrastructure failures carry no code of their own, so a fixed code and message are
            // published for them.
            _eventAggregator.PublishAsync(new WireguardErrorOccurredArgs(new WireguardError(87720, "Local WireGuard infrastructure error"), _configuration.WireguardConfig.Location));
        }

        private void WireGuardConfigurationErrorOccurred(object sender, WireguardError e)
        {
            // Copies the code and message into a new WireguardError rather than forwarding the
            // sender's instance.
            _eventAggregator.PublishAsync(new WireguardErrorOccurredArgs(new WireguardError(e.ErrorCode, e.ErrorMsg), _configuration.WireguardConfig.Location));
        }
    }
}
