/*
 * Reads, adds and removes the paths the real-time protection configurator guards against
 * modification, each call going through one connected client requested at construction.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

public class FileProtectionEppClient : IFileProtectionClient
{
    private readonly ConnectedClient<IRealTimeProtectionConfigurator> _client;

    public FileProtectionEppClient(IConnectedClientProvider connectedClientProvider)
    {
        _client = connectedClientProvider.ForRealtimeProtectionConfigurator();
    }

    public async Task<List<string>> GetProtectedPaths()
    {
        // The list comes straight from the configurator; no null or empty check is made here.
        return await _client.Get(c => c.GetPathsProtectedFromModification());
    }

    public async Task UnprotectPath(string path)
    {
        await _client.Execute(c => c.UnprotectPathFromModification(path));
    }

    public async Task ProtectPath(string path)
    {
        await _client.Execute(c => c.ProtectPathFromModification(path));
    }
}
