using System.Linq;
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

/// <summary>
/// Paths the engine's scans leave out.
/// </summary>
public class ScanExclusionEppClient : IScanExclusionClient
{
    private readonly ConnectedClient<IScannerConfigurator> _client;

    public ScanExclusionEppClient(IConnectedClientProvider connectedClientProvider)
    {
        // No connection actions are set, since this wrapper raises no events.
        _client = connectedClientProvider.ForScannerConfigurator();
    }

    public async Task<string[]> GetExcludedPaths()
    {
        // ToArray copies the engine's list inside the engine call, so the caller gets a snapshot.
        return await _client.Get(c => c.GetExcludedPaths().ToArray());
    }

    public async Task AddExcludedPath(string path)
    {
        await _client.Execute(c => c.AddExcludedPath(path));
    }

    public async Task RemoveExcludedPath(string path)
    {
        await _client.Execute(c => c.RemoveExcludedPath(path));
    }
}
