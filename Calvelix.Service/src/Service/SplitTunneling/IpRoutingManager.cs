/*
 * Adds and removes single-host routes with the Windows route command and saves what it added, so a
 * later call can delete those same routes. AddRoutes calls DeleteRoutes before adding anything, so
 * the saved list and the routing table are replaced rather than merged. DeleteRoutes works only
 * from the saved list, which AddRoutes then overwrites with the new set.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using NLog;
using Calvelix.Service.Persistence;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Service.SplitTunneling
{
    public class IpRoutingManager : IIpRoutingManager
    {
        private readonly IProcessHelper _processHelper;
        private readonly ISettingsRepository _settings;
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public IpRoutingManager(IProcessHelper processHelper, ISettingsRepository settings)
        {
            _processHelper = processHelper;
            _settings = settings;
        }

        public async Task AddRoutes(string[] ips, int ipv4InterfaceIndex, string gatewayAddress)
        {
            // The gateway is checked before the old routes are deleted, so a bad gateway throws
            // and leaves the existing routes in place.
            if (!IPAddress.TryParse(gatewayAddress, out var gateway))
            {
                throw new ArgumentException("Invalid gateway address.", nameof(gatewayAddress));
            }

            var gatewayText = gateway.ToString();
            var bypassedIpInfos = new List<BypassedIp>();
            await DeleteRoutes();
            foreach (var ip in ips)
            {
                // Invalid entries are logged and dropped, so they are never routed or saved.
                if (!IPAddress.TryParse(ip, out var address))
                {
                    _logger.Warn($"Skipping invalid IP address '{ip}'.");
                    continue;
                }

                var ipText = address.ToString();
                bypassedIpInfos.Add(new BypassedIp(ipText, ipv4InterfaceIndex, gatewayText));

                await _processHelper.RunProcess("route", $"add {ipText} mask 255.255.255.255 {gatewayText} if {ipv4InterfaceIndex}",
                    a => _logger.Info(a), (a, b) => _logger.Error(a, b));
            }

            _settings.SaveBypassedIps(bypassedIpInfos);
        }
        
        public async Task DeleteRoutes()
        {
            foreach (var bypassedIp in _settings.GetBypassedIps())
            {
                // Each delete reuses the saved gateway and interface, so it matches the route that
                // was added.
                await _processHelper.RunProcess("route", $"delete {bypassedIp?.Ip} mask 255.255.255.255 {bypassedIp?.Gateway} if {bypassedIp?.InterfaceIndex}",
                    a => _logger.Info(a), (a, b) => _logger.Error(a, b));
            }
        }
    }
}
