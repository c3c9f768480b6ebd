using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.Vpn;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Vpn;

/// <summary>
/// Final page of the VPN onboarding. It shows the service's completion status and reports whether
/// the user continued or left setup.
/// </summary>
public class VpnCompleteViewModel : OnboardingFeatureBaseViewModel
{
    private readonly IVpnOnboardingService _vpnOnboardingService;

    public VpnCompleteViewModel(IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IOnboardingScreenService onboardingScreenService,
        IVpnOnboardingService vpnOnboardingService)
        : base(eventAggregator, analyticsController, onboardingScreenService)
    {
        _vpnOnboardingService = vpnOnboardingService;
    }

    /// <summary>
    /// The status is read on each activation, so the page shows the service's value as of that
    /// moment.
    /// </summary>
    public override Task Activate()
    {
        CompletionStatus = _vpnOnboardingService.CompletionStatus;
        return Task.CompletedTask;
    }

    public override Task AfterPrimaryCommand()
    {
        SendVpnCompletedScreenEvent("continue");
        return Task.CompletedTask;
    }

    public override Task AfterExitCommand()
    {
        SendVpnCompletedScreenEvent("exit_setup");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Forget means the analytics call is not awaited, so these commands do not wait on it. The
    /// label is either "continue" or "exit_setup".
    /// </summary>
    private void SendVpnCompletedScreenEvent(string result)
    {
        AnalyticsController.TriggerOnboardingEvent(new EventData
        {
            Action = "vpn_final_screen",
            Label = result
        }).Forget();
    }
}
