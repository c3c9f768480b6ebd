/*
 * Answers both web content blocker queries by calling the hub client and converting its results to
 * models with WebContentBlockerSettingsMapper. Both handlers ignore the request object and the
 * cancellation token, and the only shared state is the injected client.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Calvelix.Features.WebContentBlocker.Mappers;
using Calvelix.Features.WebContentBlocker.Models;
using Calvelix.Infrastructure.Features.WebContentBlocker.Clients;

namespace Calvelix.Features.WebContentBlocker.Queries.Handlers;

public class WebContentBlockerSettingsQueriesHandler :
    IRequestHandler<GetWebContentBlockerCategoriesQuery, List<WebContentBlockerCategory>>,
    IRequestHandler<GetWebContentBlockerSettingsQuery, WebContentBlockerSettings>
{
    private readonly IWebContentBlockerHubClient _webContentBlockerHubClient;
    
    public WebContentBlockerSettingsQueriesHandler(IWebContentBlockerHubClient webContentBlockerHubClient)
    {
        _webContentBlockerHubClient = webContentBlockerHubClient;
    }

    public async Task<List<WebContentBlockerCategory>> Handle(GetWebContentBlockerCategoriesQuery request, CancellationToken cancellationToken)
    {
        // Maps each category in the client result's Value, keeping the client's order, so an empty
        // list comes back as an empty list.
        return (await _webContentBlockerHubClient.GetWebContentBlockerCategories()).Value
            .Select(a => WebContentBlockerSettingsMapper.MapToModel(a))
            .ToList();
    }

    public async Task<WebContentBlockerSettings?> Handle(GetWebContentBlockerSettingsQuery request, CancellationToken cancellationToken)
    {
        var result = await _webContentBlockerHubClient.GetWebContentBlockerSettings();
        // Yields null when either the response or its Value is null, so callers must handle a
        // missing settings object.
        return result?.Value is null ? null : WebContentBlockerSettingsMapper.MapToModel(result.Value);
    }
}
