/*
 * Implements the threat hub interface as a thin layer over MediatR. Each method builds one query
 * or command from its arguments, awaits the mediator's Send and returns the result, with no logic
 * of its own, so behaviour, validation and errors all come from the handlers.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.AntivirusService.Contracts.Threats.Hubs;
using Calvelix.AntivirusService.Features.Quarantine.Commands;
using Calvelix.AntivirusService.Features.Quarantine.Queries;

namespace Calvelix.AntivirusService.Features.Quarantine.Hubs;

public class ThreatHub(IMediator mediator) : IThreatHubServer
{
    private readonly IMediator _mediator = mediator;

    /// <summary>
    /// Returns null when the handler finds no such threat, as the nullable return type allows.
    /// </summary>
    public async Task<Threat?> GetLatestRealtimeProtectionThreat() 
        => await _mediator.Send(new LatestRealtimeProtectionThreatQuery());

    public async Task<List<ThreatQueryModel>> GetAllUnresolvedThreatsWithDetails() 
        => await _mediator.Send(new AllUnresolvedThreatsWithDetailsQuery());

    public async Task<Threat[]> GetScanThreats(int scanId) 
        => await _mediator.Send(new ScanThreatsQuery { ScanId = scanId });

    public async Task<long> GetUnresolvedRealtimeProtectionThreatsCount() 
        => await _mediator.Send(new UnresolvedRealtimeProtectionThreatsCountQuery());

    /// <summary>
    /// The QuarantineDetails result comes from AutoDeleteStatusQuery, so the details returned are
    /// whatever that query's handler puts together.
    /// </summary>
    public async Task<QuarantineDetails> GetQuarantineDetails() 
        => await _mediator.Send(new AutoDeleteStatusQuery());

    /// <summary>
    /// Takes no ids; the handler of ResolveMarkedThreatsCommand decides which threats are deleted,
    /// as does the restore command below.
    /// </summary>
    public async Task DeleteThreats() 
        => await _mediator.Send(new ResolveMarkedThreatsCommand());
    
    public async Task RestoreThreats()
        => await _mediator.Send(new RestoreMarkedThreatsCommand());

    public async Task ReviewThreats()
        => await _mediator.Send(new ReviewThreatsCommand());

    public async Task RestoreThreatToDirectory(int threatId, string directory) 
        => await _mediator.Send(new RestoreThreatToDirectoryCommand { ThreatId = threatId, Directory = directory });

    /// <summary>
    /// Carries the threat id and the desired mark, so true and false go through the same command.
    /// </summary>
    public async Task UpdateThreatMarkedForDeletion(int threatId, bool shouldBeDeleted) 
        => await _mediator.Send(new UpdateThreatDeletionMarkCommand { ThreatId = threatId, Mark = shouldBeDeleted });

    public async Task MarkAllThreatsForDeletion()
        => await _mediator.Send(new MarkAllThreatsForDeletionCommand());

    public async Task UnmarkAllThreatsForDeletion()
        => await _mediator.Send(new UnmarkAllThreatsForDeletionCommand());

    public async Task StartQuarantineAutoDelete() 
        => await _mediator.Send(new StartAutoDeleteCommand());

    public async Task StopQuarantineAutoDelete() 
        => await _mediator.Send(new StopAutoDeleteCommand());

    public async Task<Threat?> GetThreat(int id)
        => await _mediator.Send(new ThreatQuery { Id = id });
}
