/*
 * Publishes an AntivirusClientConnected event for each new hub connection.
 */
using Microsoft.AspNetCore.SignalR;
using Calvelix.AntivirusService.Connection.Events;
using Calvelix.Messaging;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Connection.Filters;

public class ConnectionNotificationFilter : IHubFilter
{
    private readonly IEventAggregator _eventAggregator;

    public ConnectionNotificationFilter(IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
    }

    public async Task OnConnectedAsync(HubLifetimeContext context, Func<HubLifetimeContext, Task> next)
    {
        await next(context);
        // Published after next, so the rest of the connect pipeline has finished. It is not
        // awaited, so slow subscribers do not delay the connection.
        _eventAggregator.PublishAsync(new AntivirusClientConnected()).Forget();
    }
}
