/*
 * Turns the firewall off by setting the configurator's Enabled flag to false through a connected
 * client requested at construction.
 */
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

public class FirewallConfigurationEppClient : IFirewallConfigurationClient
{
    private readonly ConnectedClient<IFirewallConfigurator> _client;

    public FirewallConfigurationEppClient(IConnectedClientProvider connectedClientProvider)
    {
        _client = connectedClientProvider.ForFirewallConfigurator();
    }

    public async Task Stop()
    {
        // Only disables; nothing here re-enables the firewall.
        await _client.Execute(c => c.Enabled = false);
    }
}
