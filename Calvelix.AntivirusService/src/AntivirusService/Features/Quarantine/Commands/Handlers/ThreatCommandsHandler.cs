/*
 * Handles four MediatR quarantine commands by delegating each to a collaborator. Resolving marked
 * threats goes to the remover, while restoring marked threats and restoring one threat to a chosen
 * directory go to the restorer. Reviewing threats goes to the threat repository, and only that
 * command also publishes a ThreatsReviewed event and passes the cancellation token on.
 */
using MediatR;
using TelleRen.Persistence.Contracts.Quarantine;
using Calvelix.AntivirusService.Features.Quarantine.Events;
using Calvelix.AntivirusService.Features.Quarantine.Resolvers;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Commands.Handlers;

public class ThreatCommandsHandler : IRequestHandler<ReviewThreatsCommand>,
                                     IRequestHandler<RestoreMarkedThreatsCommand>,
                                     IRequestHandler<RestoreThreatToDirectoryCommand>,
                                     IRequestHandler<ResolveMarkedThreatsCommand>
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IThreatsRemover _threatsRemover;
    private readonly IThreatsRestorer _threatsRestorer;
    private readonly IThreatRepository _threatRepository;


    public ThreatCommandsHandler(IThreatRepository threatRepository,
        IEventAggregator eventAggregator,
        IThreatsRestorer threatsRestorer,
        IThreatsRemover threatsRemover)
    {
        _threatRepository = threatRepository;
        _eventAggregator = eventAggregator;
        _threatsRestorer = threatsRestorer;
        _threatsRemover = threatsRemover;
    }


    public async Task Handle(ResolveMarkedThreatsCommand request, CancellationToken cancellationToken)
    {
        await _threatsRemover.ResolveMarkedThreats();
    }


    public async Task Handle(RestoreMarkedThreatsCommand reuqest, CancellationToken cancellationToken)
    {
        // The restore command calls the restorer's ResolveMarkedThreats, which has the same name
        // as the remover method used for the resolve command above; the two must not be swapped.
        await _threatsRestorer.ResolveMarkedThreats();
    }


    public async Task Handle(RestoreThreatToDirectoryCommand request, CancellationToken cancellationToken)
    {
        await _threatsRestorer.RestoreThreatToDirectory(request.ThreatId, request.Directory);
    }


    public async Task Handle(ReviewThreatsCommand request, CancellationToken cancellationToken)
    {
        await _threatRepository.ReviewThreats();

        // The event is published only after ReviewThreats completes, so if the repository call
        // throws, no ThreatsReviewed event goes out.
        await _eventAggregator.PublishAsync(new ThreatsReviewed(), cancellationToken);
    }
}
