/*
 * Reads, adds and removes excluded scan paths through a connected scanner configurator obtained in
 * the constructor. Each operation runs as a lambda inside Using.
 */
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;
using System.Linq;

namespace TelleRen.Core.EndPointProtection.Clients
{
    public class ScanExclusionEppClient : IScanExclusionClient
    {
        private readonly ConnectedClient<IScannerConfigurator> _connectedClient;

        public ScanExclusionEppClient(IConnectedClientProvider connectedClientProvider)
        {
            _connectedClient = connectedClientProvider.ForScannerConfigurator();
        }
        public Task<string[]> GetExcludedPaths()
        {
            // ToArray copies the returned sequence into a new array, so the caller gets a snapshot
            // that later additions or removals do not change.
            return _connectedClient.Using(c => c.GetExcludedPaths().ToArray());
        }

        public Task AddExcludedPath(string path)
        {
            return _connectedClient.Using(c => c.AddExcludedPath(path));
        }

        public Task RemoveExcludedPath(string path)
        {
            return _connectedClient.Using(c => c.RemoveExcludedPath(path));
        }
    }
}
