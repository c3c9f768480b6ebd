/*
 * Triggers uninstallation by calling InvokeUninstall through a connected IUninstaller client
 * obtained once in the constructor.
 */
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;
using TelleRen.Core.EndPointProtection.Connection;

namespace TelleRen.Core.EndPointProtection.Clients
{
    public class SetupEppClient : ISetupClient
    {
        private readonly ConnectedClient<IUninstaller> _connectedClient;

        public SetupEppClient(IConnectedClientProvider connectedClientProvider)
        {
            _connectedClient = connectedClientProvider.ForUninstaller();
        }

        public Task Uninstall()
        {
            // The Task from Using is returned as is and is not awaited here.
            return _connectedClient.Using(u => u.InvokeUninstall());
        }
    }
}
