/*
 * Backs the final search onboarding screen. On activation it copies the completion status held by
 * the search onboarding service into the inherited CompletionStatus. After the base class runs its
 * primary or exit command, it reports which one was used as an onboarding analytics event.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.Search;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Search;

public class SearchCompleteViewModel : OnboardingFeatureBaseViewModel
{
    private readonly ISearchOnboardingService _searchOnboardingService;

    public SearchCompleteViewModel(IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IOnboardingScreenService onboardingScreenService,
        ISearchOnboardingService searchOnboardingService)
        : base(eventAggregator, analyticsController, onboardingScreenService)
    {
        _searchOnboardingService = searchOnboardingService;
    }

    public override Task Activate()
    {
        CompletionStatus = _searchOnboardingService.CompletionStatus;
        return Task.CompletedTask;
    }

    public override Task AfterPrimaryCommand()
    {
        SendSearchCompletedScreenEvent("continue");
        return Task.CompletedTask;
    }

    public override Task AfterExitCommand()
    {
        SendSearchCompletedScreenEvent("exit_setup");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Both callers share the action name and differ only in the label. The send is started with
    /// Forget, so the command returns without waiting for analytics.
    /// </summary>
    private void SendSearchCompletedScreenEvent(string result)
    {
        AnalyticsController.TriggerOnboardingEvent(new EventData
        {
            Action = "search_final_screen",
            Label = result
        }).Forget();
    }
}
