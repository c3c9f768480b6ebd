/*
 * Handles UpdatePowerProfileCommand by republishing its state as a PowerStateChanged event. This
 * carries the state from the mediator pipeline to event-aggregator subscribers such as
 * MachineStateObserver, and passes the command's cancellation token through to the publish.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Calvelix.Messaging;
using Calvelix.Service.Common.PowerProfile.Events;

namespace Calvelix.Service.Common.PowerProfile.Commands.Handlers;

public class PowerChangeHandler : IRequestHandler<UpdatePowerProfileCommand>
{
    private readonly IEventAggregator _eventAggregator;

    public PowerChangeHandler(IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
    }

    public async Task Handle(UpdatePowerProfileCommand request, CancellationToken cancellationToken)
    {
        await _eventAggregator.PublishAsync(new PowerStateChanged { State = request.State }, cancellationToken);
    }
}
