using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Enums;
using Calvelix.Features.DynamicOnboarding.Services;

namespace Calvelix.Features.DynamicOnboarding.ViewModels;

/// <summary>
/// The base of a product's onboarding screens. The primary and secondary buttons move on to the
/// next screen and exit asks whether to leave the onboarding; a screen adds its own steps in the
/// After* methods, or replaces a button's whole behaviour by overriding it.
/// </summary>
public abstract class OnboardingFeatureBaseViewModel : AppScreen
{
    private ProductOnboardingCompletionStatus _completionStatus;

    protected OnboardingFeatureBaseViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        IOnboardingScreenService onboardingScreenService)
        : base(eventAggregator, analyticsController)
    {
        OnboardingScreenService = onboardingScreenService;
    }

    /// <summary>
    /// How far the product's onboarding got, for the screens that show its outcome.
    /// </summary>
    public ProductOnboardingCompletionStatus CompletionStatus
    {
        get => _completionStatus;
        protected set => Set(ref _completionStatus, value);
    }

    protected IOnboardingScreenService OnboardingScreenService { get; }

    public virtual async Task PrimaryCommand()
    {
        await PublishMessageSilently(new NextScreen());
        await AfterPrimaryCommand();
    }

    public virtual async Task SecondaryCommand()
    {
        await PublishMessageSilently(new NextScreen());
        await AfterSecondaryCommand();
    }

    public virtual async Task ExitCommand()
    {
        await PublishMessageSilently(new ShowExitOnboardingDialog());
        await AfterExitCommand();
    }

    public virtual Task AfterPrimaryCommand() => Task.CompletedTask;

    public virtual Task AfterSecondaryCommand() => Task.CompletedTask;

    public virtual Task AfterExitCommand() => Task.CompletedTask;

    /// <summary>
    /// Runs each time the screen is shown.
    /// </summary>
    public virtual Task Activate() => Task.CompletedTask;

    internal override async Task ActivateAsync()
    {
        await base.ActivateAsync();
        await Activate();
    }
}
