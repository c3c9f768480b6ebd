/*
 * Exposes AMSI start, stop and status calls, each passed through a wrapper that first ensures the
 * daemon connection when the service object has not yet been created.
 */
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;
using TelleRen.Core.EndPointProtection.Connection;

namespace TelleRen.Core.EndPointProtection.Clients
{
    public class AmsiEppClient : IAmsiClient
    {
        private readonly ConnectedClient<IAmsi> _executor;

        public AmsiEppClient(IConnectedClientProvider connectedClientProvider)
        {
            _executor = connectedClientProvider.ForAmsi();
        }

        public Task<bool> IsOn()
        {
            // Status comes from IsActive and is delivered through the returned task.
            return _executor.Using(x => x.IsActive());
        }

        public Task Start()
        {
            return _executor.Using(x => x.Start());
        }

        public Task Stop()
        {
            return _executor.Using(x => x.Stop());
        }
    }
}
