/*
 * Conductor for one sidebar tab's onboarding tips. It keeps a single active tip and turns
 * aggregator messages into plain events for the view. A show message for its tab closes the
 * current tip, resolves the new tip view model by type, fills in the step data, activates it, then
 * raises ItemActivated with the position and side so the view can place it. A close message closes
 * the active tip. Sidebar changes report whether this tab is showing, and window size and
 * dashboard changes are passed on unchanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Window.Events;
using Calvelix.Notifications.HomeNotifications.Events;
using Calvelix.OverlayOnboarding.Enums;
using Calvelix.OverlayOnboarding.Messages;
using Calvelix.Sidebar;
using Calvelix.Sidebar.Events;

namespace Calvelix.OverlayOnboarding.UI.Base
{
    public class OverlayOnboardingViewModel : Conductor<OverlayOnboardingTip>.Collection.OneActive,
        IHandle<ShowOverlayOnboardingTip>,
        IHandle<WindowSizeChanged>,
        IHandle<DashboardStateChanged>,
        IHandle<SidebarChanged>,
        IHandle<CloseOverlayOnboardingTip>
    {
        private readonly IViewModelProvider _viewModelProvider;
        private readonly SidebarWindows _aimedTab;

        public OverlayOnboardingViewModel(IViewModelProvider viewModelProvider, SidebarWindows aimedTab)
        {
            _viewModelProvider = viewModelProvider;
            _aimedTab = aimedTab;
        }

        public Task HandleAsync(SidebarChanged message, CancellationToken cancellationToken)
        {
            // Both events carry the same flag: the view hides the tip when another tab is shown
            // and tries placement when this tab becomes active.
            bool isVisible = message.ActiveSidebar == _aimedTab;
            ItemVisibilityChanged?.Invoke(isVisible);
            WindowActivated?.Invoke(isVisible);

            return Task.CompletedTask;
        }

        public async Task HandleAsync(CloseOverlayOnboardingTip message, CancellationToken cancellationToken)
        {
            // Messages aimed at other tabs are ignored, because each tab has its own instance.
            if (message.AimedTab != _aimedTab)
            {
                return;
            }

            await CloseActiveItemInAimedTab(message.AimedTab);
        }

        public Task HandleAsync(DashboardStateChanged message, CancellationToken cancellationToken)
        {
            DashboardStateChanged?.Invoke(message.IsExpanded);
            return Task.CompletedTask;
        }

        public async Task HandleAsync(ShowOverlayOnboardingTip message, CancellationToken cancellationToken)
        {
            if (message.AimedTab != _aimedTab)
            {
                return;
            }

            // The previous tip is closed through TryCloseAsync before the new one is activated, so
            // it goes through normal closing.
            await CloseActiveItemInAimedTab(message.AimedTab);

            OverlayOnboardingTip overlayOnboardingTip =
                GetTipViewModel(message.TipViewModelType, message.CurrentStep, message.TotalSteps, message.PointDirections);

            await ActivateItemAsync(overlayOnboardingTip, cancellationToken);

            // Raised only after activation completes, because the view's placement returns early
            // while ActiveItem is null.
            ItemActivated?.Invoke(message.Position, message.TipPositionRelativeToTarget);
        }

        public Task HandleAsync(WindowSizeChanged message, CancellationToken cancellationToken)
        {
            WindowSizeChanged?.Invoke();

            return Task.CompletedTask;
        }

        private OverlayOnboardingTip GetTipViewModel(Type tipViewModelType, int currentStep, int totalSteps, Dock[] pointDirections)
        {
            // The provider must return an OverlayOnboardingTip for this type, or the cast throws.
            var tipViewModel = (OverlayOnboardingTip)_viewModelProvider.GetForView(tipViewModelType);
            tipViewModel.PointDirections = pointDirections;
            tipViewModel.CurrentStep = currentStep;
            tipViewModel.TotalSteps = totalSteps;

            return tipViewModel;
        }

        private async Task CloseActiveItemInAimedTab(SidebarWindows aimedTab)
        {
            // Closing is skipped when no tip is active. The tab check repeats the one both callers
            // already make.
            if (_aimedTab == aimedTab && ActiveItem is not null)
            {
                await ActiveItem.TryCloseAsync();
            }
        }

        public event Action<OverlayOnboardingPosition, Dock> ItemActivated;
        public event Action WindowSizeChanged;
        public event Action<bool> DashboardStateChanged;
        public event Action<bool> ItemVisibilityChanged;
        public event Action<bool> WindowActivated;

        /// <summary>
        /// Lets callers create one instance per sidebar tab, with the tab passed as the argument.
        /// </summary>
        public delegate OverlayOnboardingViewModel Factory(SidebarWindows aimedTab);
    }
}
