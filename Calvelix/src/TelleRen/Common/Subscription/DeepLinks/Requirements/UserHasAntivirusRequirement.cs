/*
 * Deep-link requirement that is met only when the antivirus feature is available. Otherwise the
 * fallback goes to the antivirus main router instead of following the link.
 */
using Calvelix.Common.DeepLinks.Requirements;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Routing.Models;

namespace TelleRen.Common.Subscription.DeepLinks.Requirements;

public class UserHasAntivirusRequirement : IDeepLinkRequirement
{
    private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;
    private readonly IAppNavigator _appNavigator;

    public UserHasAntivirusRequirement(IFeatureAvailabilityProvider featureAvailabilityProvider, IAppNavigator appNavigator)
    {
        _featureAvailabilityProvider = featureAvailabilityProvider;
        _appNavigator = appNavigator;
    }

    public async Task<bool> IsSatisfied()
        => await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.Antivirus);

    public async Task FallbackAction()
        => await _appNavigator.GoToRouter(RouterType.AntivirusMain);
}
