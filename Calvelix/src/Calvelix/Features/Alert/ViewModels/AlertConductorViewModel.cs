using Calvelix.Common.Routing.ViewModels;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Routing;
using Calvelix.Routing.Models;

namespace Calvelix.Features.Alert.ViewModels;

/// <summary>
/// Conductor of the Alert router. Without the Alert product it shows NoAlertViewModel; this
/// version has no screen for a user who has the product, so the section then stays empty.
/// </summary>
public class AlertConductorViewModel : MainConductorViewModelBase
{
    private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;

    protected override Type[] ScreensNotToClose { get; } = [];

    public AlertConductorViewModel(IGlobalRouter globalRouter, IFeatureAvailabilityProvider featureAvailabilityProvider)
        : base(globalRouter, RouterType.Alert)
    {
        _featureAvailabilityProvider = featureAvailabilityProvider;
    }

    protected override async Task OnActivate()
    {
        // Checked on every activation, as the search section does.
        if (!await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.Alert))
        {
            await Router.StartFrom<NoAlertViewModel>();
        }
    }
}
