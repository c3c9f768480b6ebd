/*
 * Answers two MediatR queries about the web content blocker: whether it is already set up, and
 * whether the feature is available. Set-up status comes from fetching settings through the hub
 * client and mapping them, and any non-null result counts as set up. Availability goes straight to
 * the feature availability provider for the WebContentBlocker feature. Neither handler reads its
 * request or passes on the cancellation token.
 */
using MediatR;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Features.WebContentBlocker.Mappers;
using Calvelix.Infrastructure.Features.WebContentBlocker.Clients;

namespace Calvelix.Features.WebContentBlocker.Queries.Handlers;

public class WebContentBlockerSetupQueriesHandler
    : IRequestHandler<GetIsWebContentBlockerAlreadySetUpQuery, bool>,
        IRequestHandler<GetIsWebContentBlockerFeatureAvailableQuery, bool>
{
    private readonly IWebContentBlockerHubClient _webContentBlockerHubClient;
    private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;

    public WebContentBlockerSetupQueriesHandler(
        IWebContentBlockerHubClient webContentBlockerHubClient,
        IFeatureAvailabilityProvider featureAvailabilityProvider)
    {
        _webContentBlockerHubClient = webContentBlockerHubClient;
        _featureAvailabilityProvider = featureAvailabilityProvider;
    }

    public async Task<bool> Handle(
        GetIsWebContentBlockerAlreadySetUpQuery request,
        CancellationToken cancellationToken)
    {
        // Only the presence of mapped settings matters here, and the model itself is dropped.
        return await GetWebContentBlockerSettings() != null;
    }

    public async Task<bool> Handle(
        GetIsWebContentBlockerFeatureAvailableQuery request,
        CancellationToken cancellationToken)
    {
        return await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.WebContentBlocker);
    }

    private async Task<Models.WebContentBlockerSettings?> GetWebContentBlockerSettings()
    {
        // The null-conditional makes both a null response and a null Value end up as null
        // settings.
        var settings = (await _webContentBlockerHubClient.GetWebContentBlockerSettings())?.Value;
        return settings == null ? null : WebContentBlockerSettingsMapper.MapToModel(settings);
    }
}
