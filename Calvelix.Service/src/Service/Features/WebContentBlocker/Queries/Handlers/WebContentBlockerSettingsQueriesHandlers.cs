/*
 * A single MediatR handler answers three web content blocker queries: the persisted settings, the
 * categories with a blocked flag on each, and the current enabled and error state. Settings and
 * categories are read from the repository. The state is read straight from the state observer
 * without any I/O.
 */
using MediatR;
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Service.Features.WebContentBlocker.Observers;
using Calvelix.ServiceContracts.WebContentBlocker.Models;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using WebContentBlockerCategory = Calvelix.ServiceContracts.WebContentBlocker.Models.WebContentBlockerCategory;

namespace Calvelix.Service.Features.WebContentBlocker.Queries.Handlers;

public class
    WebContentBlockerSettingsQueriesHandler(
        IWebContentBlockerStateObserver webContentBlockerStateObserver,
        IWebContentBlockerRepository webContentBlockerRepository) : IRequestHandler<
        GetWebContentBlockerSettingsQuery,
        WebContentBlockerSettings>,
    IRequestHandler<GetWebContentBlockerCategoriesQuery, List<WebContentBlockerCategory>>,
    IRequestHandler<WebContentBlockerStateQuery, WebContentBlockerState>
{
    private readonly IWebContentBlockerRepository _webContentBlockerRepository = webContentBlockerRepository;

    private readonly IWebContentBlockerStateObserver _webContentBlockerStateObserver = webContentBlockerStateObserver;

    public async Task<List<WebContentBlockerCategory>> Handle(GetWebContentBlockerCategoriesQuery request,
        CancellationToken cancellationToken)
    {
        // Settings and categories are loaded separately. When no settings are stored, every
        // category is reported as unblocked.
        var settings = await _webContentBlockerRepository.GetWebContentBlockerSettings();
        var categories = await GetOrderedWebContentBlockerCategories();

        // A category is marked blocked only when its Id appears in BlockedWebCategoryIds. Ordering
        // by Slug is kept through the mapping.
        return settings == null
            ? categories.Select(a => a.MapToModel(false)).ToList()
            : categories.Select(a => a.MapToModel(settings.BlockedWebCategoryIds.Contains(a.Id))).ToList();
    }

    /// <summary>
    /// Yields null when no settings have been persisted. Otherwise it returns the mapped
    /// service-contract model.
    /// </summary>
    public async Task<WebContentBlockerSettings?> Handle(GetWebContentBlockerSettingsQuery request,
        CancellationToken cancellationToken)
    {
        var settings = await _webContentBlockerRepository.GetWebContentBlockerSettings();
        return settings?.MapToServiceContract();
    }

    public Task<WebContentBlockerState> Handle(WebContentBlockerStateQuery request,
        CancellationToken cancellationToken)
    {
        // Takes a snapshot of the observer's two flags at call time. Since nothing is awaited, the
        // result is wrapped with Task.FromResult.
        var state = new WebContentBlockerState
        {
            IsEnabled = _webContentBlockerStateObserver.IsEnabled,
            HasError = _webContentBlockerStateObserver.HasError
        };

        return Task.FromResult(state);
    }

    /// <summary>
    /// Sorts categories by Slug so every caller receives them in the same order, whatever order the
    /// repository returns.
    /// </summary>
    private async Task<List<Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker.WebContentBlockerCategory>> GetOrderedWebContentBlockerCategories()
    {
        var categories = await _webContentBlockerRepository.GetWebContentBlockerCategories();
        return categories.OrderBy(a => a.Slug).ToList();
    }
}
