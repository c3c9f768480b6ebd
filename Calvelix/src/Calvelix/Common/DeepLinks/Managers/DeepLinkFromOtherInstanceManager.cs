/*
 * Listens for the event raised when another app instance is detected. It forwards that instance's
 * startup arguments as a RunDeepLinkCommand through MediatR, so the deep link runs in this
 * instance.
 */
using Caliburn.Micro;
using MediatR;
using Calvelix.Common.DeepLinks.Commands;
using Calvelix.Common.Messages;

namespace Calvelix.Common.DeepLinks.Managers;

public class DeepLinkFromOtherInstanceManager: IHandle<OtherAppInstanceDetected>
{
    private readonly IMediator _mediator;

    public DeepLinkFromOtherInstanceManager(IMediator mediator)
    {
        _mediator = mediator;
    }

    public Task HandleAsync(OtherAppInstanceDetected message, CancellationToken cancellationToken)
    {
        return _mediator.Send(new RunDeepLinkCommand { Arguments = message.StartupArguments });
    }
}
