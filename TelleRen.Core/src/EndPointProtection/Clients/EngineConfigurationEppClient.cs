using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

public class EngineConfigurationEppClient : IEngineConfigurationClient
{
    private readonly ConnectedClient<IConfiguration> _client;

    public EngineConfigurationEppClient(IConnectedClientProvider connectedClientProvider)
    {
        // This class only reads proxy settings through the configuration client.
        _client = connectedClientProvider.ForConfigurator();
    }

    public async Task<ProxySettings> GetProxySettings()
    {
        return await _client.Get(c => c.GetProxySettings());
    }
}
