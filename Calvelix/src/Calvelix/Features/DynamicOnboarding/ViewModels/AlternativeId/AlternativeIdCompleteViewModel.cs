/*
 * Runs the final screen of the alternative-ID step. On activation it copies the completion status
 * held by the alternative-ID onboarding service. The primary and exit commands only report an
 * "altid_final_screen" analytics event, labelled "continue" or "exit_setup".
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.AlternativeId;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.AlternativeId
{
    public class AlternativeIdCompleteViewModel : OnboardingFeatureBaseViewModel
    {
        private readonly IAlternativeIdOnboardingService _alternativeIdOnboardingService;

        public AlternativeIdCompleteViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IOnboardingScreenService onboardingScreenService, IAlternativeIdOnboardingService alternativeIdOnboardingService) : base(eventAggregator, analyticsController, onboardingScreenService)
        {
            _alternativeIdOnboardingService = alternativeIdOnboardingService;
        }

        public override Task Activate()
        {
            // The status is read on each activation, not in the constructor, so it reflects the
            // service's state when the screen is shown.
            CompletionStatus = _alternativeIdOnboardingService.CompletionStatus;
            return Task.CompletedTask;
        }

        public override Task AfterPrimaryCommand()
        {
            SendAltIdCompleteScreenEvent("continue");
            return Task.CompletedTask;
        }

        public override Task AfterExitCommand()
        {
            SendAltIdCompleteScreenEvent("exit_setup");
            return Task.CompletedTask;
        }

        private void SendAltIdCompleteScreenEvent(string label)
        {
            // The analytics task is handed to Forget and not awaited, so the calling command
            // completes without waiting for the event.
            AnalyticsController.TriggerOnboardingEvent(new EventData { Action = "altid_final_screen", Label = label }).Forget();
        }
    }
}
