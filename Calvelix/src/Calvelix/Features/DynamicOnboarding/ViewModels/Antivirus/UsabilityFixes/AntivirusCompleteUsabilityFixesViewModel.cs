/*
 * Shows the final antivirus screen with a fixed list of benefit texts. The texts are looked up by
 * resource name once, when the view model is built. Activation sends an "av_final_screen" event
 * labelled "start_initial_scan" and copies the onboarding service's completion status. The primary
 * and exit commands send the same action labelled "continue" or "exit_setup".
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Resources;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.Antivirus;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Antivirus.UsabilityFixes
{
    public class AntivirusCompleteUsabilityFixesViewModel : OnboardingFeatureBaseViewModel
    {
        private readonly IAntivirusOnboardingService _antivirusOnboardingService;

        public AntivirusCompleteUsabilityFixesViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IOnboardingScreenService onboardingScreenService, IAntivirusOnboardingService antivirusOnboardingService) : base(eventAggregator, analyticsController, onboardingScreenService)
        {
            // Holds the Text of each translation in the order listed, looked up by resource name
            // through nameof and read once here.
            AntivirusBenefitsKeys = new BindableCollection<string>
            {
                GetTranslation(nameof(Texts.DynamicOnboarding_Antivirus_Complete_UsabilityFixes_ChecksAllFiles)).Text,
                GetTranslation(nameof(Texts.DynamicOnboarding_Antivirus_Complete_UsabilityFixes_BlocksVirusAndWebsites)).Text,
                GetTranslation(nameof(Texts.DynamicOnboarding_Antivirus_Complete_UsabilityFixes_RunsRegularScans)).Text,
            };

            _antivirusOnboardingService = antivirusOnboardingService;
        }

        public BindableCollection<string> AntivirusBenefitsKeys { get; }

        public override Task Activate()
        {
            // This label is sent on every activation, before the completion status is copied.
            SendAntivirusFinalScreenEvent("start_initial_scan");
            CompletionStatus = _antivirusOnboardingService.CompletionStatus;
            return Task.CompletedTask;
        }

        public override Task AfterPrimaryCommand()
        {
            SendAntivirusFinalScreenEvent("continue");
            return Task.CompletedTask;
        }

        public override Task AfterExitCommand()
        {
            SendAntivirusFinalScreenEvent("exit_setup");
            return Task.CompletedTask;
        }

        private void SendAntivirusFinalScreenEvent(string label)
        {
            AnalyticsController.TriggerOnboardingEvent(new EventData { Action = "av_final_screen", Label = label }).Forget();
        }
    }
}
