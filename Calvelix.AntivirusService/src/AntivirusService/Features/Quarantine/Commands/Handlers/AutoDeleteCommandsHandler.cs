/*
 * Forwards the MediatR start and stop auto-delete commands to the quarantine auto-delete
 * controller, one handler method per command. Each awaits the controller, ignores the cancellation
 * token and lets any exception reach the MediatR caller.
 */
using MediatR;
using Calvelix.AntivirusService.Features.Quarantine.Controllers;

namespace Calvelix.AntivirusService.Features.Quarantine.Commands.Handlers;

public class AutoDeleteCommandsHandler : IRequestHandler<StartAutoDeleteCommand>,
                                         IRequestHandler<StopAutoDeleteCommand>
{
    private readonly IAutoDeleteController _autoDeleteController;


    public AutoDeleteCommandsHandler(IAutoDeleteController autoDeleteController)
    {
        _autoDeleteController = autoDeleteController;
    }


    public async Task Handle(StartAutoDeleteCommand request, CancellationToken cancellationToken)
    {
        await _autoDeleteController.Start();
    }


    public async Task Handle(StopAutoDeleteCommand request, CancellationToken cancellationToken)
    {
        await _autoDeleteController.Stop();
    }
}
