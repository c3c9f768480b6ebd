/*
 * Turns VPN lifecycle events and feature-availability changes into web content blocker commands
 * sent through the mediator. Connection state changes are always forwarded as
 * ApplyVpnStateChangeCommand, whatever the feature flag says. Service start and stop act only
 * while the feature is enabled. A change to unavailable stops the blocker. On service start, the
 * start command and the WebContentBlockerLaunchedOnServiceStart event run in the background
 * without the handler's cancellation token.
 */
using MediatR;
using Calvelix.Messaging;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.WebContentBlocker.Commands;
using Calvelix.Service.Features.WebContentBlocker.Events;
using Calvelix.Service.Features.WebContentBlocker.Observers;
using Calvelix.ServiceContracts;
using Calvelix.Utilities;

namespace Calvelix.Service.Features.WebContentBlocker.Managers;

public class WebContentBlockerStateManager : 
    IHandle<VpnConnectionStateChanged>, 
    IHandle<VpnServiceStarted>, 
    IHandle<VpnServiceStopped>,
    IHandle<WebContentBlockerFeatureAvailabilityChanged>
{
    private readonly IMediator _mediator;
    private readonly IEventAggregator _eventAggregator;
    private readonly IWebContentBlockerFeatureObserver _wcbFeatureObserver;

    public WebContentBlockerStateManager(
        IEventAggregator eventAggregator,
        IMediator mediator,
        IWebContentBlockerFeatureObserver wcbFeatureObserver)
    {
        _eventAggregator = eventAggregator;
        _mediator = mediator;
        _wcbFeatureObserver = wcbFeatureObserver;
        eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(VpnConnectionStateChanged message, CancellationToken cancellationToken)
    {        
        // There is no feature check here, and the command's result is not inspected.
        await _mediator.Send(new ApplyVpnStateChangeCommand { NewState = message.NewState, Protocol = message.Protocol }, cancellationToken);
    }

    public async Task HandleAsync(VpnServiceStarted message, CancellationToken cancellationToken)
    {       
        var isWcbEnabled = await _wcbFeatureObserver.IsWebContentBlockerFeatureEnabled();
        if (!isWcbEnabled)
        {
            return;
        }

        // Forget lets this handler return without waiting for the start to finish, so the event
        // publisher is not held up by the blocker launch.
        StartWebContentBlocker().Forget();
    }

    public async Task HandleAsync(VpnServiceStopped message, CancellationToken cancellationToken)
    {
        var isWcbEnabled = await _wcbFeatureObserver.IsWebContentBlockerFeatureEnabled();
        if (!isWcbEnabled)
        {
            return;
        }

        await _mediator.Send(new StopWebContentBlockerCommand(), cancellationToken);
    }

    public async Task HandleAsync(WebContentBlockerFeatureAvailabilityChanged message, CancellationToken cancellationToken)
    {
        // Only a disable acts here. A change to enabled starts nothing.
        if (!message.IsEnabled)
        {
            await _mediator.Send(new StopWebContentBlockerCommand(), cancellationToken);
        }
    }

    private async Task StartWebContentBlocker()
    {
        await _mediator.Send(new StartWebContentBlockerCommand());
        // The launch event is published once the start command completes, whatever its outcome,
        // because the Send result is discarded.
        await _eventAggregator.PublishAsync(new WebContentBlockerLaunchedOnServiceStart());
    }
}
