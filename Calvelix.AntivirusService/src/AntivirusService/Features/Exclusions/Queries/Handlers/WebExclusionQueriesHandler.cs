/*
 * Serves two web exclusion queries from the web exclusion repository: whether a given address is
 * already excluded, and the full list of exclusions. The existence check builds the exclusion
 * through WebExclusionFactory. The repository is therefore asked about the normalized Domain and
 * Url rather than the raw address string.
 */
using MediatR;
using NLog;
using TelleRen.Persistence.Contracts.Exclusions;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.AntivirusService.Features.Exclusions.Mappers;
using Calvelix.AntivirusService.Features.Exclusions.Shared;
using WebExclusion = Calvelix.AntivirusService.Contracts.Exclusions.Models.WebExclusion;

namespace Calvelix.AntivirusService.Features.Exclusions.Queries.Handlers;

public class WebExclusionQueriesHandler :
    IRequestHandler<IsWebExclusionAddedQuery, bool>,
    IRequestHandler<WebExclusionsQuery, List<WebExclusion>>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IWebExclusionRepository _webExclusionRepository;

    public WebExclusionQueriesHandler(IWebExclusionRepository webExclusionRepository)
    {
        _webExclusionRepository = webExclusionRepository;
    }

    public async Task<bool> Handle(IsWebExclusionAddedQuery request, CancellationToken cancellationToken)
    {
        _logger.Info("Checking if web exclusion exists");
        var exclusion = WebExclusionFactory.Create(request.Address, request.ExclusionType);
        return await _webExclusionRepository.Exists(exclusion.ToPersistence());
    }

    public async Task<List<WebExclusion>> Handle(WebExclusionsQuery request, CancellationToken cancellationToken)
    {
        _logger.Info("Querying web exclusions");
        var dbExclusions = await _webExclusionRepository.GetExclusions();
        // Each stored record is mapped with WebExclusionModelMapper.ToExternal into a new list.
        return dbExclusions.Select(WebExclusionModelMapper.ToExternal).ToList();
    }
}
