/*
 * Runs the single-step webcam protection onboarding: when protection is switched on and the
 * onboarding was never recorded as done, it waits the configured delay, records completion and
 * shows the trusted apps tip in the antivirus tab. Opening the trusted apps screen while the flow
 * is in progress completes the step and closes the tip.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using TelleRen.Common.Options;
using TelleRen.TrustedApps.ViewModels;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.Infrastructure.Onboarding;
using Caliburn.Micro;
using Calvelix.OverlayOnboarding.Enums;
using Calvelix.OverlayOnboarding.Options;
using Calvelix.OverlayOnboarding.Service;
using Calvelix.OverlayOnboarding.UI.AntivirusOnboarding.WebcamProtection.ViewModels;
using Calvelix.Routing.Events;

namespace Calvelix.OverlayOnboarding.Orchestrators
{
    public class WebcamProtectionOnboardingOrchestrator : OnboardingOrchestrator, IHandle<WebcamProtectionStateChanged>, IHandle<ScreenOpened>
    {
        private readonly IOnboardingRepository _onboardingRepository;
        private readonly WebcamProtectionOnboardingOptions _options;
        private readonly AntivirusOptions _antivirusOptions;

        public WebcamProtectionOnboardingOrchestrator(IOverlayOnboardingService onboardingService,
                                                      IOnboardingRepository onboardingRepository,
                                                      WebcamProtectionOnboardingOptions options,
                                                      AntivirusOptions antivirusOptions)
            : base(onboardingService, OverlayOnboardingType.WebcamProtection)
        {
            _onboardingRepository = onboardingRepository;
            _options = options;
            _antivirusOptions = antivirusOptions;

            // Registers the only step: the trusted apps tip at the TrustedAppList position, placed
            // on the Top side of its target with Bottom as its pointer direction.
            AddStepForAntivirusToCollection<AddTrustedAppsTipViewModel>(OverlayOnboardingPosition.TrustedAppList,
                                                                        new[] { Dock.Bottom },
                                                                        Dock.Top);
        }

        public async Task HandleAsync(ScreenOpened message, CancellationToken cancellationToken)
        {
            if (!IsOnboardingInProgress)
            {
                return;
            }

            // Only the trusted apps screen counts; opening any other screen leaves the tip open.
            if (message.NewScreen is not TrustedAppsViewModel)
            {
                return;
            }

            Steps.CompleteAllSteps();

            await OnboardingService.CloseInAntivirus();
        }

        public async Task HandleAsync(WebcamProtectionStateChanged message, CancellationToken cancellationToken)
        {
            // A second state change arriving during the delay returns here, because the flag is
            // set before the first await.
            if (IsOnboardingInProgress)
            {
                return;
            }

            if (!message.IsOn)
            {
                return;
            }

            if (await _onboardingRepository.IsWebcamProtectionOnboardingCompleted())
            {
                return;
            }

            // Marked complete before the tip is shown, so it appears at most once.
            IsOnboardingInProgress = true;
            // A cancelled wait throws, so the completion is neither saved nor is the step shown.
            await Task.Delay(_options.InitialDelay, cancellationToken);
            await _onboardingRepository.SetIsWebcamProtectionOnboardingCompleted(true);
            await Steps.RunFirstIncompleteStep();
        }
    }
}
