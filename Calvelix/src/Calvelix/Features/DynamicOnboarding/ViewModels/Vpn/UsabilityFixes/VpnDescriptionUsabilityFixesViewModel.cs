/*
 * Reports analytics for the VPN intro screen and does nothing else. Activation and the primary,
 * secondary and exit commands each send one event under the action vpn_intro_screen, labelled
 * view, continue, skip_vpn and exit_setup. Activation then hands off to the base class.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Vpn.UsabilityFixes;

public class VpnDescriptionUsabilityFixesViewModel : OnboardingFeatureBaseViewModel
{
    public VpnDescriptionUsabilityFixesViewModel(IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IOnboardingScreenService onboardingScreenService) : base(eventAggregator, analyticsController,
        onboardingScreenService)
    {
    }

    public override Task Activate()
    {
        // The view event is sent before base activation runs.
        SendVpnIntroScreenEvent("view");
        return base.Activate();
    }

    public override Task AfterPrimaryCommand()
    {
        SendVpnIntroScreenEvent("continue");
        return Task.CompletedTask;
    }

    public override Task AfterSecondaryCommand()
    {
        SendVpnIntroScreenEvent("skip_vpn");
        return Task.CompletedTask;
    }

    public override Task AfterExitCommand()
    {
        SendVpnIntroScreenEvent("exit_setup");
        return Task.CompletedTask;
    }

    /// <summary>
    /// The returned task goes to Forget, so callers never wait on the analytics call.
    /// </summary>
    private void SendVpnIntroScreenEvent(string label)
    {
        AnalyticsController.TriggerOnboardingEvent(new EventData
        {
            Action = "vpn_intro_screen",
            Label = label
        }).Forget();
    }
}
