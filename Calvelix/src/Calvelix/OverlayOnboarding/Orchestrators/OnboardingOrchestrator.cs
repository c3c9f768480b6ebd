/*
 * Base class for one onboarding flow: a subclass fixes its onboarding type, registers its steps in
 * its constructor through the two Add helpers, and later runs them. Each registered step, when
 * run, receives a StepNumeration and forwards its StepNo and TotalSteps to the service, which
 * publishes a show-tip message for the antivirus or the VPN tab. A CompleteOverlayOnboarding
 * message of the matching type clears the in-progress flag and completes all steps.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using Calvelix.OverlayOnboarding.Enums;
using Calvelix.OverlayOnboarding.Messages;
using Calvelix.OverlayOnboarding.Models;
using Calvelix.OverlayOnboarding.Service;

namespace Calvelix.OverlayOnboarding.Orchestrators
{
    public class OnboardingOrchestrator : IHandle<CompleteOverlayOnboarding>
    {
        private readonly OverlayOnboardingType _onboardingType;

        /// <summary>
        /// Protected, so only subclasses construct it; the step collection starts out empty.
        /// </summary>
        protected OnboardingOrchestrator(IOverlayOnboardingService onboardingService, OverlayOnboardingType onboardingType)
        {
            OnboardingService = onboardingService;
            _onboardingType = onboardingType;
            Steps = new OnboardingStepsCollection();
        }

        protected IOverlayOnboardingService OnboardingService { get; }
        protected internal OnboardingStepsCollection Steps { get; }

        /// <summary>
        /// Subclasses set this when their flow starts; the base class only clears it, on
        /// completion.
        /// </summary>
        protected bool IsOnboardingInProgress { get; set; }

        public Task HandleAsync(CompleteOverlayOnboarding message, CancellationToken cancellationToken)
        {
            // Completion messages for other flows reach this handler too, so any type other than
            // this instance's own is ignored.
            if (!IsCorrectOnboardingType(message.Type))
            {
                return Task.CompletedTask;
            }

            IsOnboardingInProgress = false;
            Steps.CompleteAllSteps();

            return Task.CompletedTask;
        }

        protected bool IsCorrectOnboardingType(OverlayOnboardingType onboardingType) => onboardingType == _onboardingType;

        protected void AddStepForAntivirusToCollection<T>(OverlayOnboardingPosition position,
                                                          Dock[] pointDirections,
                                                          Dock tipPositionRelativeToTarget)
            where T : OverlayOnboardingTip =>
            Steps.AddStep(a =>
                              OnboardingService.ShowInAntivirusTab<T>(position, pointDirections, tipPositionRelativeToTarget, a.StepNo, a.TotalSteps));

        /// <summary>
        /// Registers a step that shows tip T in the VPN tab, like AddStepForAntivirusToCollection.
        /// </summary>
        protected void AddStepToCollection<T>(OverlayOnboardingPosition position,
                                              Dock[] pointDirections,
                                              Dock tipPositionRelativeToTarget)
            where T : OverlayOnboardingTip =>
            Steps.AddStep(a =>
                              OnboardingService.ShowInVpnTab<T>(position, pointDirections, tipPositionRelativeToTarget, a.StepNo, a.TotalSteps));
    }

}
