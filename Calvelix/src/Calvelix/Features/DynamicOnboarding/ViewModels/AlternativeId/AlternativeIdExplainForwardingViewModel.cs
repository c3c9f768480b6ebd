/*
 * Shows the screen that explains email forwarding for the alternative ID. It builds on the shared
 * alternative-ID base view model and exposes the linked email for binding. After activation, the
 * email is copied from the onboarding service's context. The overridden SendAltIdAnalyticEvent
 * sends this screen's events under the "altid_email_forwarding" action.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Features.DynamicOnboarding.Options;
using Calvelix.Features.DynamicOnboarding.Services.AlternativeId;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.AlternativeId
{
    public class AlternativeIdExplainForwardingViewModel : AlternativeIdOnboardingBaseViewModel
    {
        private readonly IAlternativeIdOnboardingService _alternativeIdOnboardingService;

        /// <summary>
        /// Backing field for LinkedEmail. It stays null until activation finds a context with an
        /// email.
        /// </summary>
        private string _linkedEmail;

        public AlternativeIdExplainForwardingViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, Services.IOnboardingScreenService onboardingScreenService, IAlternativeIdOnboardingService alternativeIdOnboardingService, IDialogNotifier dialogNotifier, SettingsStorage settingsStorage, AlternativeIdOnboardingOptions options) : base(eventAggregator, analyticsController, onboardingScreenService, alternativeIdOnboardingService, dialogNotifier, settingsStorage, options)
        {
            _alternativeIdOnboardingService = alternativeIdOnboardingService;
        }

        public string LinkedEmail
        {
            get => _linkedEmail;
            set => Set(ref _linkedEmail, value);
        }

        public override Task AfterActivateAsync()
        {
            // The null-conditional read leaves LinkedEmail null, instead of throwing, when the
            // service has no context yet.
            LinkedEmail = _alternativeIdOnboardingService.Context?.LinkedEmail;
            return Task.CompletedTask;
        }

        public override void SendAltIdAnalyticEvent(string label)
        {
            AnalyticsController.TriggerOnboardingEvent(new EventData { Action = "altid_email_forwarding", Label = label }).Forget();
        }
    }
}
