using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using NLog;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Legacy;

namespace Calvelix.Service.Features.Bypasser.Routing;

public class IpRoutingManager : IIpRoutingManager
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IProcessHelper _processHelper;
    private readonly ISettingsRepository _settings;

    public IpRoutingManager(
        IProcessHelper processHelper,
        ISettingsRepository settings)
    {
        _processHelper = processHelper;
        _settings = settings;
    }

    /// <summary>
    /// Adds one host route per address through the given gateway and interface, then appends the
    /// processed addresses to the stored split-tunnel settings.
    /// </summary>
    public async Task AddRoutes(string[] ips, int ipv4InterfaceIndex, string gatewayAddress)
    {
        var bypassedIps = new List<BypassedIp>();
        foreach (var ip in ips) {
            // The gateway is rechecked for each address. An invalid gateway skips every entry and
            // appends nothing.
            if (!IPAddress.TryParse(ip, out _) || !IPAddress.TryParse(gatewayAddress, out _)) {
                _logger.Error($"Skipping split tunnel route with invalid parameters - ip: {ip}, gatewayAddress: {gatewayAddress}");
                continue;
            }

            var exitCode = await RunRouteCommand(
                $"add {ip} mask 255.255.255.255 {gatewayAddress} metric 1 if {ipv4InterfaceIndex}");

            // A non-zero exit code is only logged. The address is still recorded below.
            if (exitCode != 0) {
                _logger.Error(
                    $"Adding split tunnel routes failed. Exit code: {exitCode}\n" +
                    $"Routing parameters - ip: {ip}, gatewayAddress: {gatewayAddress}");
            }

            bypassedIps.Add(new BypassedIp {
                Ip = ip,
                InterfaceIndex = ipv4InterfaceIndex,
                Gateway = gatewayAddress
            });
        }

        var settings = await _settings.GetSplitTunnelingSettings();
        var settingsList = settings.BypassedIps.ToList();
        // New entries are appended to the existing list as they are. Repeated calls with the same
        // address store it again.
        settingsList.AddRange(bypassedIps);
        await _settings.SaveBypassedIps(settingsList);
    }

    /// <summary>
    /// Removes the route for each stored entry that parses. Exit codes are ignored, and the
    /// stored list is left unchanged.
    /// </summary>
    public async Task DeleteRoutes()
    {
        var settings = await _settings.GetSplitTunnelingSettings();
        foreach (var ip in settings.BypassedIps) {
            if (IPAddress.TryParse(ip.Ip, out _)) {
                await RunRouteCommand($"delete {ip.Ip}");
            }
        }
    }

    private Task<int> RunRouteCommand(string arguments) =>
        _processHelper.RunProcess("route", arguments, output => _logger.Debug(output), (exception, message) => _logger.Error(exception, message));
}
