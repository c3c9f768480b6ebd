/*
 * Runs the VPN screen overlay tour of three tips (quick connect, connection metrics, recent
 * locations) in the order they are added. A trigger message starts the tour by running the first
 * incomplete step. Each next-step message runs the following incomplete step, and once every step
 * is complete the tour stops counting as in progress. Messages for other onboarding types are
 * ignored.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using Calvelix.OverlayOnboarding.Enums;
using Calvelix.OverlayOnboarding.Messages;
using Calvelix.OverlayOnboarding.Service;
using Calvelix.OverlayOnboarding.UI.VpnScreenOnboarding.ViewModels;

namespace Calvelix.OverlayOnboarding.Orchestrators;

public class VpnDashboardOnboardingOrchestrator : OnboardingOrchestrator,
    IHandle<TriggerOverlayOnboarding>, IHandle<TriggerNextOverlayOnboardingStep>
{
    public VpnDashboardOnboardingOrchestrator(IOverlayOnboardingService onboardingService)
        : base(onboardingService, OverlayOnboardingType.VpnScreen)
    {
        AddStepToCollection<QuickConnectTipViewModel>(OverlayOnboardingPosition.QuickConnect, new[] { Dock.Bottom }, Dock.Top);
        AddStepToCollection<ActiveSettingsTipViewModel>(OverlayOnboardingPosition.ConnectionMetrics, new[] { Dock.Right }, Dock.Left);
        AddStepToCollection<RecentLocationsTipViewModel>(OverlayOnboardingPosition.RecentLocations, new[] { Dock.Bottom }, Dock.Top);
    }

    public async Task HandleAsync(TriggerOverlayOnboarding message, CancellationToken cancellationToken)
    {
        if (!IsCorrectOnboardingType(message.Type))
            return;

        // A manual trigger clears completion, so the tour replays from the first step.
        if (message.IsTriggeredManually) Steps.MarkAllStepsNotCompleted();

        // An automatic trigger does not restart or resume a tour that has any step completed, even
        // a partly seen one.
        if (Steps.WasAnyStepsCompleted()) return;

        IsOnboardingInProgress = true;

        await Steps.RunFirstIncompleteStep();
    }


    public async Task HandleAsync(TriggerNextOverlayOnboardingStep message, CancellationToken cancellationToken)
    {
        // Next-step requests that arrive while no tour is running are dropped, so a stray message
        // cannot start the tour midway.
        if (!IsCorrectOnboardingType(message.Type) || !IsOnboardingInProgress)
            return;

        await Steps.RunFirstIncompleteStep();

        // Checked after the step runs. Once nothing is left incomplete, the guard above ignores
        // further next-step messages.
        if (Steps.AreAllStepsCompleted()) IsOnboardingInProgress = false;
    }
}
