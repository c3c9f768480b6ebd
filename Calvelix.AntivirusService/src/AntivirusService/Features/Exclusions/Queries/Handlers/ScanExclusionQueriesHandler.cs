/*
 * Answers the scan exclusions query by reading every stored scan exclusion and mapping each one to
 * its contract model with ScanExclusionModelMapper.ToExternal. The result is a new list in the
 * repository's order, and an empty repository gives an empty list.
 */
using MediatR;
using NLog;
using TelleRen.Persistence.Contracts.Exclusions;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.AntivirusService.Features.Exclusions.Mappers;

namespace Calvelix.AntivirusService.Features.Exclusions.Queries.Handlers;

public class ScanExclusionQueriesHandler : IRequestHandler<ScanExclusionsQuery, List<ScanExclusion>>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IScanExclusionRepository _scanExclusionRepository;

    public ScanExclusionQueriesHandler(IScanExclusionRepository scanExclusionRepository)
    {
        _scanExclusionRepository = scanExclusionRepository;
    }

    public async Task<List<ScanExclusion>> Handle(ScanExclusionsQuery request, CancellationToken cancellationToken)
    {
        _logger.Info($"Querying scan exclusions");
        var dbExclusions = await _scanExclusionRepository.GetExclusions();
        // Mapping is done in memory after the full read.
        return dbExclusions.Select(ScanExclusionModelMapper.ToExternal).ToList();
    }
}
