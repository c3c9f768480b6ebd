/*
 * Pushes a named client method call with its arguments to every client connected to MainHub, using
 * the hub context so it works outside hub invocations.
 */
using Microsoft.AspNetCore.SignalR;
using Calvelix.AntivirusService.Connection.Hubs;

namespace Calvelix.AntivirusService.Connection.Hubs.Dispatchers;

public class HubClientDispatcher : IHubClientDispatcher
{
    private readonly IHubContext<MainHub> _hubContext;

    public HubClientDispatcher(IHubContext<MainHub> hubContext)
    {
        _hubContext = hubContext;
    }

    public async Task Send(string methodName, params object?[] arguments)
    {
        await _hubContext.Clients.All.SendCoreAsync(methodName, arguments);
    }
}
