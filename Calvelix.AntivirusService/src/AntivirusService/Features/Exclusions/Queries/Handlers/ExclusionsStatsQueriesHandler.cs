/*
 * Answers the exclusion count query with the total number of scan and web exclusions. The two
 * repository counts are awaited one after the other and added, so they are two separate reads
 * rather than one snapshot. For 3 scan and 2 web exclusions the result is 5.
 */
using MediatR;
using NLog;
using TelleRen.Persistence.Contracts.Exclusions;

namespace Calvelix.AntivirusService.Features.Exclusions.Queries.Handlers;

public class ExclusionsStatsQueriesHandler :
    IRequestHandler<ExclusionCountQuery, int>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IWebExclusionRepository _webExclusionRepository;
    private readonly IScanExclusionRepository _scanExclusionRepository;

    public ExclusionsStatsQueriesHandler(IWebExclusionRepository webExclusionRepository,
        IScanExclusionRepository scanExclusionRepository)
    {
        _webExclusionRepository = webExclusionRepository;
        _scanExclusionRepository = scanExclusionRepository;
    }


    public async Task<int> Handle(ExclusionCountQuery request, CancellationToken cancellationToken)
    {
        _logger.Info("Querying exclusions count");
        var scanExclusionCount = await _scanExclusionRepository.GetCount();
        var webExclusionCount = await _webExclusionRepository.GetCount();
        return scanExclusionCount + webExclusionCount;
    }
}
