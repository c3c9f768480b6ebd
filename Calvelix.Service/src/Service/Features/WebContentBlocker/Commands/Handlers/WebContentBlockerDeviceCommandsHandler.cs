/*
 * Renames the user's web content blocker device in response to a MediatR command. The data
 * synchronizer applies the new name, and its result decides which event goes out through the event
 * aggregator.
 */
using MediatR;
using Calvelix.Messaging;
using Calvelix.Service.Features.WebContentBlocker.DataSync;
using Calvelix.Service.Features.WebContentBlocker.Events;
using Calvelix.Utilities;

namespace Calvelix.Service.Features.WebContentBlocker.Commands.Handlers;

public class WebContentBlockerDeviceCommandsHandler : IRequestHandler<UpdateWebContentBlockerDeviceNameCommand>
{
    private readonly IWebContentBlockerDataSynchronizer _webContentBlockerDataSynchronizer;
    private readonly IEventAggregator _eventAggregator;

    public WebContentBlockerDeviceCommandsHandler(IWebContentBlockerDataSynchronizer webContentBlockerDataSynchronizer,  IEventAggregator eventAggregator)
    {
        _webContentBlockerDataSynchronizer = webContentBlockerDataSynchronizer;
        _eventAggregator = eventAggregator;
    }

    public async Task Handle(UpdateWebContentBlockerDeviceNameCommand request,
        CancellationToken cancellationToken)
    {
        // The update runs synchronously, and the cancellation token is not passed to it or to the
        // events.
        var result = _webContentBlockerDataSynchronizer.UpdateUserDeviceName(request.DeviceName);
        // On success, the event carries the name from the request, not a value read back from the
        // synchronizer.
        await result.OnSuccessAsync(async () => { await NotifyNameUpdated(request.DeviceName); })
            .OnFailureAsync(async () => { await NotifyNameUpdateFailed(); });
    }

    private async Task NotifyNameUpdated(string deviceName)
    {
        var @event = new WebContentBlockerDeviceNameUpdated
        {
            DeviceName = deviceName,
            IsBackgroundRefresh = false
        };
        await _eventAggregator.PublishAsync(@event);
    }

    private async Task NotifyNameUpdateFailed()
    {
        // The failure event carries no details.
        await _eventAggregator.PublishAsync(new WebContentBlockerDeviceNameUpdateFailed());
    }
}
