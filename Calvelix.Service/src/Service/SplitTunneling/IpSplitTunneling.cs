/*
 * Enables or disables IP split tunnelling as one serialized sequence. The sequence saves the
 * enabled flag, replaces or removes the routes, publishes a status event and, while the firewall
 * has internet disabled, gives the kill switch the new bypass list. Both methods take the same
 * async lock, so an enable and a disable never interleave their route changes. Any exception is
 * logged and becomes return code 1, and 0 means every step finished.
 */
using System;
using System.Threading.Tasks;
using NLog;
using Calvelix.Messaging;
using Calvelix.Service.Firewall;
using Calvelix.Service.Persistence;
using Calvelix.ServiceContracts.SplitTunneling;
using Calvelix.Utilities;

namespace Calvelix.Service.SplitTunneling
{
    public class IpSplitTunneling : IIpSplitTunneling
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IIpRoutingManager _ipRoutingManager;
        private readonly AsyncLock _asyncLock = new();
        private readonly IEventAggregator _eventAggregator;
        private readonly IFirewallManager _firewallManager;
        private readonly ISettingsRepository _settingsRepository;

        public IpSplitTunneling(IIpRoutingManager ipRoutingManager, IFirewallManager firewallManager, ISettingsRepository settingsRepository, IEventAggregator eventAggregator)
        {
            _ipRoutingManager = ipRoutingManager;
            _firewallManager = firewallManager;
            _eventAggregator = eventAggregator;
            _settingsRepository = settingsRepository;
        }

        public async Task<int> Enable(string[] ips, int ipv4InterfaceIndex, string gatewayAddress)
        {
            using (await _asyncLock.LockAsync())
            {
                try
                {
                    // The flag is saved before the routes change, so if AddRoutes throws, the flag
                    // stays true while the event and the kill switch update are skipped.
                    _settingsRepository.SaveIsIpSplitTunnelingEnabled(true);
                    await _ipRoutingManager.AddRoutes(ips, ipv4InterfaceIndex, gatewayAddress);
                    await _eventAggregator.PublishAsync(new IpSplitTunnelStatusChanged(ips));
                    // This runs last, so the kill switch only sees addresses after their routes
                    // were attempted, and only while internet is disabled.
                    UpdateBypassedIpsOnKillSwitch(ips);
                }
                catch (Exception e)
                {
                    _logger.Error(e);
                    return 1;
                }
            }

            return 0;
        }


        public async Task<int> Disable()
        {
            using (await _asyncLock.LockAsync())
            {
                try
                {
                    _settingsRepository.SaveIsIpSplitTunnelingEnabled(false);
                    await _ipRoutingManager.DeleteRoutes();
                    await _eventAggregator.PublishAsync(new IpSplitTunnelStatusChanged());
                    // An empty array clears the kill switch bypass list so it matches the removed
                    // routes.
                    UpdateBypassedIpsOnKillSwitch(Array.Empty<string>());
                }
                catch (Exception e)
                {
                    _logger.Error(e);
                    return 1;
                }
            }

            return 0;
        }

        private void UpdateBypassedIpsOnKillSwitch(string[] ips)
        {
            if (_firewallManager.IsInternetDisabled())
            {
                _firewallManager.UpdateBypassedIpsOnKillSwitch(ips);
            }
        }
    }
}
