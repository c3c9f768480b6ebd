using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Features.DynamicOnboarding.Options;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.AlternativeId;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.AlternativeId
{
    /// <summary>
    /// The base of the alternative identity onboarding screens: each time a screen is shown it
    /// reads the alternative address from the service's context and then fills itself in
    /// AfterActivateAsync; it reports how the user leaves it through SendAltIdAnalyticEvent
    /// ("continue", "skip", "exit_setup").
    /// </summary>
    public abstract class AlternativeIdOnboardingBaseViewModel : OnboardingFeatureBaseViewModel
    {
        private readonly IAlternativeIdOnboardingService _alternativeIdOnboardingService;
        private string _altEmail;

        protected AlternativeIdOnboardingBaseViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
            IOnboardingScreenService onboardingScreenService, IAlternativeIdOnboardingService alternativeIdOnboardingService,
            IDialogNotifier dialogNotifier, SettingsStorage settingsStorage, AlternativeIdOnboardingOptions options)
            : base(eventAggregator, analyticsController, onboardingScreenService)
        {
            _alternativeIdOnboardingService = alternativeIdOnboardingService;
        }

        /// <summary>
        /// Null when the service has no context yet.
        /// </summary>
        public string AltEmail
        {
            get => _altEmail;
            set => Set(ref _altEmail, value);
        }

        public virtual Task AfterActivateAsync() => Task.CompletedTask;

        public abstract void SendAltIdAnalyticEvent(string label);

        public override Task Activate()
        {
            AltEmail = _alternativeIdOnboardingService.Context?.AltEmail;
            return AfterActivateAsync();
        }

        public override Task AfterPrimaryCommand()
        {
            SendAltIdAnalyticEvent("continue");
            return Task.CompletedTask;
        }

        public override Task AfterSecondaryCommand()
        {
            SendAltIdAnalyticEvent("skip");
            return Task.CompletedTask;
        }

        public override Task AfterExitCommand()
        {
            SendAltIdAnalyticEvent("exit_setup");
            return Task.CompletedTask;
        }
    }
}
