/*
 * Conductor for the Search section. On every activation it asks the feature provider whether
 * search is available. If it is, it starts its router from the injected search screen and reports
 * a screen view. Otherwise it starts from the paywall, which reports its own screen view.
 */
using Calvelix.Common.Routing.ViewModels;
using Calvelix.Domain.Analytics;
using System;
using System.Threading.Tasks;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Features.Search.Paywall.ViewModels;
using Calvelix.Routing;
using Calvelix.Routing.Models;
using Calvelix.Utilities;

namespace Calvelix.Features.Search.ViewModels;

public class SearchConductorViewModel : MainConductorViewModelBase
{
    private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;
    private readonly IAnalyticsController _analyticsController;
    private readonly CalvelixSearchViewModel _searchViewModel;

    public SearchConductorViewModel(IGlobalRouter globalRouter,
        IFeatureAvailabilityProvider featureAvailabilityProvider,
        IAnalyticsController analyticsController, CalvelixSearchViewModel searchViewModel) : base(
        globalRouter, RouterType.Search)
    {
        _featureAvailabilityProvider = featureAvailabilityProvider;
        _analyticsController = analyticsController;
        _searchViewModel = searchViewModel;
    }

    /// <summary>
    /// An empty array: no screen is exempt from closing.
    /// </summary>
    protected override Type[] ScreensNotToClose { get; } = Array.Empty<Type>();

    protected override async Task OnActivate()
    {
        if (await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.Search))
        {
            // The same injected instance is passed on every activation, so its state, such as the
            // query, carries over between visits.
            await Router.StartFrom(_searchViewModel);
            _analyticsController.TriggerScreenViewEvent("CalvelixOne", "Search").Forget();
            return;
        }

        // The paywall is given by type, leaving the router to obtain the instance.
        await Router.StartFrom<SearchPaywallViewModel>();
    }
}
