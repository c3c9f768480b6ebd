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
    /// Deletes the stored entries' routes, adds one host route per address through the given gateway
    /// and interface, then stores exactly the processed addresses in the split-tunnel settings.
    /// </summary>
    public async Task AddRoutes(string[] ips, int ipv4InterfaceIndex, string gatewayAddress)
    {
        var bypassedIps = new List<BypassedIp>();
        await DeleteRoutes();
        foreach (var ip in ips) {
            // The gateway is rechecked for each address. An invalid gateway skips every entry and
            // stores nothing.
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

        await _settings.SaveBypassedIps(bypassedIps);
    }

    /// <summary>
    /// Removes the route for each stored entry that parses. Exit codes are ignored, and the
    /// stored list is left empty.
    /// </summary>
    public async Task DeleteRoutes()
    {
        var settings = await _settings.GetSplitTunnelingSettings();
        foreach (var ip in settings.BypassedIps) {
            if (IPAddress.TryParse(ip.Ip, out _)) {
                await RunRouteCommand($"delete {ip.Ip}");
            }
        }
        await _settings.SaveBypassedIps([]);
    }

    private Task<int> RunRouteCommand(string arguments) =>
        _processHelper.RunProcess("route", arguments, output => _logger.Debug(output), (exception, message) => _logger.Error(exception, message));
}
