/*
 * SignalR hub through which clients call into the service. Both hub methods hand the payload to
 * the injected executer: one completes with no value, and one returns the result as object.
 * HubClientDispatcher pushes events to clients through this hub's context.
 */
using Microsoft.AspNetCore.SignalR;
using Calvelix.Communication.Internal.Server.SignalR.Executers;
using Calvelix.Communication.Internal.Server.SignalR.Models;
using System.Threading.Tasks;

namespace Calvelix.Service.Hubs
{
    public class MainHub : Hub
    {
        private readonly IHubMethodExecuter _hubMethodExecuter;

        public MainHub(IHubMethodExecuter hubMethodExecuter)
        {
            _hubMethodExecuter = hubMethodExecuter;
        }

        public Task Invoke(InvocationPayload payload)
        {
            return _hubMethodExecuter.Invoke(payload);
        }

        public Task<object> InvokeWithReturn(InvocationPayload payload)
        {
            return _hubMethodExecuter.InvokeWithReturn(payload);
        }
    }
}
