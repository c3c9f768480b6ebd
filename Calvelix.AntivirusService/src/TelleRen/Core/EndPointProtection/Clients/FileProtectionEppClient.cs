/*
 * Reads and edits the list of paths protected from modification through the real-time protection
 * configurator, reached via a wrapper that connects to the daemon before first use.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;

namespace TelleRen.Core.EndPointProtection.Clients
{
    public class FileProtectionEppClient : IFileProtectionClient
    {
        private readonly ConnectedClient<Dalrotia.EndpointProtection.IRealTimeProtectionConfigurator> _client;

        public FileProtectionEppClient(IConnectedClientProvider connectedClientProvider)
        {
            _client = connectedClientProvider.ForRealtimeProtectionConfigurator();
        }

        public async Task<List<string>> GetPathsProtectedFromModification()
        {
            return await _client.Using(avScanner => avScanner.GetPathsProtectedFromModification());
        }

        public async Task RemovePathFromProtectionList(string path)
        {
            // The path is passed through unchanged, and any exception from the removal call faults
            // the returned task.
            await _client.Using(avScanner => avScanner.RemovePathFromProtectionList(path));
        }
    }
}
