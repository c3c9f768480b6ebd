/*
 * Sends analytics for the VPN intro screen and adds no other behaviour. Activation and the
 * primary, secondary and exit commands each report under the action vpn_intro_screen, labelled
 * view, continue, skip_vpn and exit_setup. Activation then continues into the base class.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Vpn;

public class VpnDescriptionViewModel : OnboardingFeatureBaseViewModel
{
    public VpnDescriptionViewModel(IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IOnboardingScreenService onboardingScreenService) : base(eventAggregator, analyticsController,
        onboardingScreenService)
    {
    }

    public override Task Activate()
    {
        // The view event is sent before base activation.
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
    /// The task goes to Forget, so no command waits on analytics.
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
