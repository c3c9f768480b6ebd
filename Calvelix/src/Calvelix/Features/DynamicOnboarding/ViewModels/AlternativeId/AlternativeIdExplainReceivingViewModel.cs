using Caliburn.Micro;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Features.DynamicOnboarding.Options;
using Calvelix.Features.DynamicOnboarding.Services.AlternativeId;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.AlternativeId
{
    /// <summary>
    /// Screen that explains how mail sent to the alternative address (AltEmail) is received.
    /// </summary>
    public class AlternativeIdExplainReceivingViewModel : AlternativeIdOnboardingBaseViewModel
    {
        /// <summary>
        /// Adds no state; all dependencies go straight to the base class.
        /// </summary>
        public AlternativeIdExplainReceivingViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, Services.IOnboardingScreenService onboardingScreenService, IAlternativeIdOnboardingService alternativeIdOnboardingService, IDialogNotifier dialogNotifier, SettingsStorage settingsStorage, AlternativeIdOnboardingOptions options) : base(eventAggregator, analyticsController, onboardingScreenService, alternativeIdOnboardingService, dialogNotifier, settingsStorage, options)
        {
        }

        /// <summary>
        /// Reports the base's labels ("continue", "skip", "exit_setup") under this screen's own
        /// action, fire-and-forget, so analytics can tell the screens apart.
        /// </summary>
        public override void SendAltIdAnalyticEvent(string label)
        {
            AnalyticsController.TriggerOnboardingEvent(new EventData { Action = "altid_email_receiving", Label = label }).Forget();
        }
    }
}
