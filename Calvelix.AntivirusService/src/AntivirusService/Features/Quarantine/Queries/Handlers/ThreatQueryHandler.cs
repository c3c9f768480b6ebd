/*
 * Serves read-only threat queries through MediatR. Each request type gets one repository call, and
 * the persistence results are mapped to external models. The injected repository is the only
 * state, and these handlers neither cache nor write data. The list queries project every record
 * through the mappers, so one unrecognised enum value in any record fails the whole request.
 */
using MediatR;
using TelleRen.Persistence.Contracts.Quarantine;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.AntivirusService.Features.Quarantine.Mappers;
using Threat = Calvelix.AntivirusService.Contracts.Quarantine.Models.Threat;

namespace Calvelix.AntivirusService.Features.Quarantine.Queries.Handlers;

public class ThreatQueryHandler :
    IRequestHandler<AllUnresolvedThreatsWithDetailsQuery, List<ThreatQueryModel>>,
    IRequestHandler<LatestRealtimeProtectionThreatQuery, Threat?>,
    IRequestHandler<ScanThreatsQuery, Threat[]>,
    IRequestHandler<ThreatQuery, Threat>,
    IRequestHandler<UnresolvedRealtimeProtectionThreatsCountQuery, long>
{
    private readonly IThreatRepository _threatRepository;

    public ThreatQueryHandler(IThreatRepository threatRepository)
    {
        _threatRepository = threatRepository;
    }

    public async Task<List<ThreatQueryModel>> Handle(
        AllUnresolvedThreatsWithDetailsQuery request,
        CancellationToken cancellationToken)
    {
        var threats = await _threatRepository.GetAllUnresolvedThreatsWithDetails();

        // ToList materialises the projection, so the mapping runs here inside the handler rather
        // than later when a caller enumerates the result.
        return threats
            .Select(threat => threat.ToExternal())
            .ToList();
    }

    public async Task<Threat?> Handle(
        LatestRealtimeProtectionThreatQuery request,
        CancellationToken cancellationToken)
    {
        var threat = await _threatRepository.GetLatestRealtimeProtectionThreat();
        // A null from the repository becomes a null result instead of an exception, which matches
        // the nullable return type.
        return threat?.ToExternal();
    }

    public async Task<Threat[]> Handle(ScanThreatsQuery request, CancellationToken cancellationToken)
    {
        // request.ScanId selects the threats. If the repository returns no records, the result is
        // an empty array.
        var threats = await _threatRepository.GetScanThreats(request.ScanId);
        return threats
            .Select(t => t.ToExternal())
            .ToArray();
    }

    public async Task<Threat> Handle(ThreatQuery request, CancellationToken cancellationToken)
    {
        var threat = await _threatRepository.GetThreat(request.Id);
        return threat.ToExternal();
    }

    public async Task<long> Handle(
        UnresolvedRealtimeProtectionThreatsCountQuery request,
        CancellationToken cancellationToken)
    {
        // The count is returned unchanged, since a scalar result needs no mapping.
        var count = await _threatRepository.CountUnresolvedRealtimeProtectionThreats();
        return count;
    }
}
