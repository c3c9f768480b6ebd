/*
 * Turns onboarding requests into event aggregator messages published on the UI thread: show a tip
 * in the antivirus or VPN tab, close the antivirus tip, trigger an onboarding, move it to its next
 * step, or complete it. Orchestrators reach the show and close methods through their steps, and
 * the messages are handled by their subscribers. A one-shot manual flag set through
 * SetIsTriggeredManually travels with the next trigger message only. Logging out publishes a close
 * for the antivirus tab.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Calvelix.Domain.Authentication.Events;
using Calvelix.OverlayOnboarding.UI.AntivirusOnboarding.WebcamProtection.ViewModels;
using Caliburn.Micro;
using Calvelix.OverlayOnboarding.Enums;
using Calvelix.OverlayOnboarding.Messages;
using Calvelix.Sidebar;

namespace Calvelix.OverlayOnboarding.Service
{
    public class OverlayOnboardingService : IOverlayOnboardingService, IHandle<UserLoggedOut>
    {
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// One-shot: set by SetIsTriggeredManually, then consumed and reset by the next
        /// TriggerOnboarding.
        /// </summary>
        private bool _isTriggeredManually = false;

        public OverlayOnboardingService(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public async Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken) =>
            await CloseInAntivirus();

        public async Task TriggerOnboarding(OverlayOnboardingType type)
        {
            // Example: after SetIsTriggeredManually, TriggerOnboarding(X) publishes
            // IsTriggeredManually as true; a following TriggerOnboarding(X) publishes false, since
            // the flag is reset once the publish completes.
            await _eventAggregator.PublishOnUIThreadAsync(new TriggerOverlayOnboarding(type, _isTriggeredManually));
            _isTriggeredManually = false;
        }

        public async Task ShowInAntivirusTab<T>(OverlayOnboardingPosition position,
                                                Dock[] pointDirections,
                                                Dock tipPositionRelativeToTarget,
                                                int currentStep,
                                                int totalSteps)
            where T : OverlayOnboardingTip =>
            await ShowOverlayOnboardingTip<T>(SidebarWindows.Antivirus, position, pointDirections, tipPositionRelativeToTarget, currentStep, totalSteps);

        public async Task CloseInAntivirus() =>
            await CloseOverlayOnboardingTip(SidebarWindows.Antivirus);

        public async Task ShowInVpnTab<T>(OverlayOnboardingPosition position,
                                          Dock[] pointDirections,
                                          Dock tipPositionRelativeToTarget,
                                          int currentStep,
                                          int totalSteps)
            where T : OverlayOnboardingTip =>
            await ShowOverlayOnboardingTip<T>(SidebarWindows.Vpn, position, pointDirections, tipPositionRelativeToTarget, currentStep, totalSteps);

        /// <summary>
        /// Only the onboarding type is sent; no step number travels with this message.
        /// </summary>
        public async Task TriggerNextOnboardingStep(OverlayOnboardingType type) =>
            await _eventAggregator.PublishOnUIThreadAsync(new TriggerNextOverlayOnboardingStep(type));

        public async Task CompleteOnboarding(OverlayOnboardingType onboardingType) =>
            await _eventAggregator.PublishOnUIThreadAsync(new CompleteOverlayOnboarding(onboardingType));

        private async Task ShowOverlayOnboardingTip<T>(SidebarWindows aimedTab,
                                                       OverlayOnboardingPosition position,
                                                       Dock[] pointDirections,
                                                       Dock tipPositionRelativeToTarget,
                                                       int currentStep,
                                                       int totalSteps)
            where T : OverlayOnboardingTip =>
            await _eventAggregator.PublishOnUIThreadAsync(
                global::Calvelix.OverlayOnboarding.Messages.ShowOverlayOnboardingTip.Create<T>(aimedTab, position, pointDirections, tipPositionRelativeToTarget, currentStep, totalSteps));

        /// <summary>
        /// Only the antivirus tab is closed through the public API; CloseInAntivirus is its sole
        /// caller here.
        /// </summary>
        private async Task CloseOverlayOnboardingTip(SidebarWindows aimedTab) =>
            await _eventAggregator.PublishOnUIThreadAsync(new CloseOverlayOnboardingTip(aimedTab));

        public void SetIsTriggeredManually() => _isTriggeredManually = true;

        /// <summary>
        /// Reads the flag without clearing it, unlike TriggerOnboarding.
        /// </summary>
        public bool GetIsTriggeredManually() => _isTriggeredManually;
    }
}
