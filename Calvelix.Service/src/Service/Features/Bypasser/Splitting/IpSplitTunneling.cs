/*
 * Turns IP-based split tunneling on or off by persisting the enabled flag, replacing the host
 * routes and announcing the new address list on the event aggregator. When the firewall has
 * internet blocked, it also refreshes the kill switch's bypass list. An async lock serializes
 * Enable and Disable so their steps never interleave, and the stored routes match the last
 * completed call.
 */
using System;
using System.Threading.Tasks;
using Calvelix.ServiceContracts.SplitTunneling;
using Calvelix.Messaging;
using Calvelix.Service.Features.Bypasser.Hubs;
using Calvelix.Service.Features.Bypasser.Routing;
using Calvelix.Service.Firewall;
using Calvelix.SplitTunnel;
using Calvelix.SplitTunnel.Models;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Legacy;
using Calvelix.Utilities;

namespace Calvelix.Service.Features.Bypasser.Splitting
{
    public class IpSplitTunneling : IIpSplitTunneling {
        private readonly IIpRoutingManager _ipRoutingManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IFirewallManager _firewallManager;
        private readonly ISettingsRepository _settingsRepository;
        
        /// <summary>
        /// Shared by Enable and Disable; without it, a concurrent Disable could delete routes while
        /// Enable is still adding them.
        /// </summary>
        private readonly AsyncLock _asyncLock = new();

        public IpSplitTunneling(
            IIpRoutingManager ipRoutingManager,
            IFirewallManager firewallManager,
            ISettingsRepository settingsRepository,
            IEventAggregator eventAggregator)
        {
            _ipRoutingManager = ipRoutingManager;
            _firewallManager = firewallManager;
            _eventAggregator = eventAggregator;
            _settingsRepository = settingsRepository;
        }

        public async Task Enable(string[] ips, int ipv4InterfaceIndex, string gatewayAddress) {
            using (await _asyncLock.LockAsync()) {
                await _settingsRepository.SaveIsIpSplitTunnelingEnabled(true);
                // AddRoutes first removes the previously stored routes, so calling Enable twice
                // replaces the entries rather than adding to them.
                await _ipRoutingManager.AddRoutes(ips, ipv4InterfaceIndex, gatewayAddress);
                await _eventAggregator.PublishAsync(new IpSplitTunnelStatusChanged(ips));
                UpdateBypassedIpsOnKillSwitch(ips);
            }
        }

        public async Task Disable() {
            using (await _asyncLock.LockAsync()) {
                await _settingsRepository.SaveIsIpSplitTunnelingEnabled(false);
                await _ipRoutingManager.DeleteRoutes();
                // Listeners receive null here, while the kill switch below receives an empty
                // array.
                await _eventAggregator.PublishAsync(new IpSplitTunnelStatusChanged(null));
                UpdateBypassedIpsOnKillSwitch(Array.Empty<string>());
            }
        }

        private void UpdateBypassedIpsOnKillSwitch(string[] bypassedIps) {
            if (_firewallManager.IsInternetDisabled()) {
                _firewallManager.UpdateBypassedIpsOnKillSwitch(bypassedIps);
            }
        }
    }
}
