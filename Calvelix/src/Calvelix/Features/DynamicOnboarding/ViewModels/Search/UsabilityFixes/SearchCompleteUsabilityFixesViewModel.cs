/*
 * Backs the final search onboarding screen variant that also lists search benefits. The
 * constructor fills SearchBenefitsKeys with three localized Texts entries in a fixed order.
 * Activation copies the search onboarding service's completion status into the inherited
 * CompletionStatus. The post-primary and post-exit hooks report continue or exit_setup as
 * onboarding analytics events.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Resources;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.Search;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Search.UsabilityFixes;

public class SearchCompleteUsabilityFixesViewModel : OnboardingFeatureBaseViewModel
{
    private readonly ISearchOnboardingService _searchOnboardingService;

    public SearchCompleteUsabilityFixesViewModel(IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IOnboardingScreenService onboardingScreenService,
        ISearchOnboardingService searchOnboardingService)
        : base(eventAggregator, analyticsController, onboardingScreenService)
    {
        // The three entries are fixed at construction and appear in this order. BindableCollection
        // raises change notifications to bound views.
        SearchBenefitsKeys = new BindableCollection<string>
        {
            Texts.DynamicOnboarding_Search_Complete_UsabilityFixes_NoSponsored,
            Texts.DynamicOnboarding_Search_Complete_UsabilityFixes_NoCookies,
            Texts.DynamicOnboarding_Search_Complete_UsabilityFixes_NoTailoredForYou
        };

        _searchOnboardingService = searchOnboardingService;
    }

    public BindableCollection<string> SearchBenefitsKeys { get; }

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
    /// Sent with Forget, so the hook completes without awaiting analytics. The action name matches
    /// the one used by the plain completion screen.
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
