/*
 * Applies deletion marks to quarantined threats through the threat repository. The mark-all and
 * unmark-all commands share one repository call that sets the flag to true or false, and the
 * update command sets a single threat's mark from the command's ThreatId and Mark.
 */
using FluentResults;
using MediatR;
using TelleRen.Persistence.Contracts.Quarantine;

namespace Calvelix.AntivirusService.Features.Quarantine.Commands.Handlers;

internal class ThreatMarkingCommandsHandler : IRequestHandler<MarkAllThreatsForDeletionCommand>,
                                              IRequestHandler<UnmarkAllThreatsForDeletionCommand>,
                                              IRequestHandler<UpdateThreatDeletionMarkCommand>
{
    private readonly IThreatRepository _threatRepository;


    public ThreatMarkingCommandsHandler(IThreatRepository threatRepository)
    {
        _threatRepository = threatRepository;
    }


    public async Task Handle(MarkAllThreatsForDeletionCommand request, CancellationToken cancellationToken)
    {
        await _threatRepository.SetMarkedForDeletionForAllUnresolvedThreats(true);
    }


    public async Task Handle(UnmarkAllThreatsForDeletionCommand request, CancellationToken cancellationToken)
    {
        await _threatRepository.SetMarkedForDeletionForAllUnresolvedThreats(false);
    }


    public async Task Handle(UpdateThreatDeletionMarkCommand request, CancellationToken cancellationToken)
    {
        // As in the other two handlers, the cancellation token is not forwarded, so a started
        // repository update runs to completion.
        await _threatRepository.UpdateMarkForDeletion(request.ThreatId, request.Mark);
    }
}
