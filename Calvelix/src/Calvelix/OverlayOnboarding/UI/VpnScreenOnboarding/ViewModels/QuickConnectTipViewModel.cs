/*
 * Tip of the VPN screen tour for quick connect. Its next-step action closes the tip and then
 * always asks the onboarding service to advance.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.OverlayOnboarding.Service;

namespace Calvelix.OverlayOnboarding.UI.VpnScreenOnboarding.ViewModels;

public class QuickConnectTipViewModel : OverlayOnboardingTip
{
    public QuickConnectTipViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IOverlayOnboardingService overlayOnboardingService)
        : base(eventAggregator, analyticsController, overlayOnboardingService)
    {
        OnboardingType = Enums.OverlayOnboardingType.VpnScreen;
    }

    public Func<Task> TriggerNextStepAction => async () =>
    {
        // Awaiting the close first means the next tip is requested only after this one has closed.
        await TryCloseAsync();

        await OverlayOnboardingService.TriggerNextOnboardingStep(OnboardingType);
    };
}
