/*
 * Public SignalR hub with two client-callable methods that pass the invocation payload to the hub
 * method executer. One method discards the executer's result, and the other returns it to the
 * caller.
 */
using Microsoft.AspNetCore.SignalR;
using Calvelix.Communication.Internal.Server.SignalR.Contracts;
using Calvelix.Communication.Internal.Server.SignalR.Executers;
using Calvelix.Communication.Internal.Server.SignalR.Models;

namespace Calvelix.AntivirusService.Connection.Hubs;

[SignalRHub(IsPublic = true)]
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

    public Task<object?> InvokeWithReturn(InvocationPayload payload)
    {
        return _hubMethodExecuter.InvokeWithReturn(payload);
    }
}
