using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;

namespace Calvelix.Service.ProcessManagers;

public partial class VpnServiceStartupManager
{
    /// <summary>
    /// An adapter whose IPv4 DNS servers still include one of the service's own DNS addresses
    /// (left by a session that ended without cleaning up) gets its DNS servers from DHCP again.
    /// A failure for one adapter is logged and the others are still restored.
    /// </summary>
    private async Task TryRestoreDhcpDnsServers()
    {
        var adapters = _networkInterfaceProvider.GetAllNetworkInterfaces()
            .Where(networkInterface => networkInterface.GetIPProperties().DnsAddresses.Any(_customDnsAddresses.Contains));

        foreach (var adapter in adapters)
        {
            _logger.Info($"Restoring DHCP DNS servers on {adapter.Name}");
            var exitCode = await _processHelper.RunProcess(
                "netsh",
                $"interface ipv4 set dnsservers name=\"{adapter.Name}\" source=dhcp",
                output => _logger.Debug(output),
                (exception, message) => _logger.Error(exception, message),
                ProcessWindowStyle.Hidden);

            if (exitCode != 0)
            {
                _logger.Error($"Restoring DHCP DNS servers on {adapter.Name} failed. Exit code: {exitCode}");
            }
        }
    }
}
