/*
 * Base screen for one onboarding tip, holding the step position, the total step count and the
 * pointing directions as notifying properties for binding. Derived screens supply the onboarding
 * type and the services through the protected constructor and setter. Exit closes the screen and
 * then reports that onboarding type as completed to the onboarding service, while CloseAction only
 * closes. Leaving the screen unsubscribes it from the event aggregator, but only on a real close.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.OverlayOnboarding.Enums;
using Calvelix.OverlayOnboarding.Service;

namespace Calvelix.OverlayOnboarding
{
    public class OverlayOnboardingTip : Screen
    {
        private int _currentStep;
        private OverlayOnboardingType _onboardingType;
        /// <summary>
        /// Defaults describe a single-step tip that points upward until a derived screen sets
        /// otherwise.
        /// </summary>
        private int _totalSteps = 1;
        private Dock[] _pointDirections = {Dock.Top};

        protected OverlayOnboardingTip(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IOverlayOnboardingService overlayOnboardingService)
        {
            EventAggregator = eventAggregator;
            AnalyticsController = analyticsController;
            OverlayOnboardingService = overlayOnboardingService;
        }

        protected IAnalyticsController AnalyticsController { get; }

        protected IOverlayOnboardingService OverlayOnboardingService { get; }

        protected IEventAggregator EventAggregator { get; }

        public int CurrentStep
        {
            get => _currentStep;
            set => Set(ref _currentStep, value);
        }

        public int TotalSteps
        {
            get => _totalSteps;
            set => Set(ref _totalSteps, value);
        }

        public Dock[] PointDirections
        {
            get => _pointDirections;
            set => Set(ref _pointDirections, value);
        }

        public OverlayOnboardingType OnboardingType
        {
            get => _onboardingType;
            protected set => Set(ref _onboardingType, value);
        }

        /// <summary>
        /// Each read builds a new delegate wrapping Exit, so it can be bound as a command-like
        /// action.
        /// </summary>
        public Func<Task> ExitAction
        {
            get { return async () => { await Exit(); }; }
        }

        public Func<Task> CloseAction
        {
            get { return async () => { await TryCloseAsync(); }; }
        }

        /// <summary>
        /// The screen is closed before onboarding is marked complete, and completion still happens
        /// whatever the close attempt's outcome.
        /// </summary>
        public async Task Exit()
        {
            await TryCloseAsync();
            await OverlayOnboardingService.CompleteOnboarding(OnboardingType);
        }

        protected sealed override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // Only a true close unsubscribes, so a screen that is merely deactivated keeps
            // receiving events.
            if (close) EventAggregator.Unsubscribe(this);

            return base.OnDeactivateAsync(close, cancellationToken);
        }
    }
}
