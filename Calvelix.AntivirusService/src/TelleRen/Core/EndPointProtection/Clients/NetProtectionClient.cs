/*
 * Starts and stops network protection by passing one-line lambdas to a connected INetProtection
 * client that is obtained once in the constructor. Each method returns the Task from Using without
 * awaiting it.
 */
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients
{
    public class NetProtectionClient : INetProtectionClient
    {
        private readonly ConnectedClient<INetProtection> _connectedClient;

        public NetProtectionClient(IConnectedClientProvider connectedClientProvider)
        {
            _connectedClient = connectedClientProvider.ForNetProtection();
        }

        public Task Start()
        {
            return _connectedClient.Using(d => d.StartProtection());
        }

        public Task Stop()
        {
            return _connectedClient.Using(d => d.StopProtection());
        }
    }
}
