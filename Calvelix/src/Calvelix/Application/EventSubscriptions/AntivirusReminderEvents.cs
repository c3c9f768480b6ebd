/*
 * Connects antivirus reminder sources to the UI. Changes to the reminder setting are republished
 * as AntivirusReminderChanged messages. A failed reminder update opens a warning dialog that
 * offers a retry. The retry calls the reminder manager again with the same selected time, so a
 * repeated failure raises the event again and shows another dialog. Each dialog button is reported
 * to analytics as a click event that nothing waits on.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Resources;
using Calvelix.AntivirusReminder.Messages;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Domain.Settings;
using Calvelix.Dialogs;
using Calvelix.Dialogs.DialogTemplate;
using Calvelix.Utilities;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.Application.EventSubscriptions
{
    public class AntivirusReminderEvents
    {
        private readonly IAntivirusReminderManager _antivirusReminderManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly ILegacyDialogManager _dialogManager;
        private readonly IAnalyticsController _analyticsController;
        private readonly SettingsStorage _settingsStorage;

        public AntivirusReminderEvents(
            IAntivirusReminderManager antivirusReminderManager,
            IEventAggregator eventAggregator,
            ILegacyDialogManager dialogManager,
            IAnalyticsController analyticsController,
            SettingsStorage settingsStorage)
        {
            _antivirusReminderManager = antivirusReminderManager;
            _eventAggregator = eventAggregator;
            _dialogManager = dialogManager;
            _analyticsController = analyticsController;
            _settingsStorage = settingsStorage;
        }

        public void SubscribeToEvents()
        {
            _settingsStorage.AntivirusReminderChanged += (_, reminder) => _eventAggregator.PublishOnUIThreadAsync(new AntivirusReminderChanged(reminder));
            // The async lambda returns to the raiser at its first await, so the reminder manager
            // does not wait for the dialog to close.
            _antivirusReminderManager.OnAntivirusReminderUpdateFailed += async (_, selectedDateTime) => await ShowDialogOnUpdateFailed(selectedDateTime);
        }

        /// <summary>
        /// The selected time may be null, and it is passed back unchanged if the user retries.
        /// </summary>
        private async Task ShowDialogOnUpdateFailed(DateTime? selectedDateTime)
        {
            await _dialogManager.Show(
                dialogType: DialogTemplate.DialogIconType.Warning,
                header: Texts.AntivirusReminder_CouldntSet,
                message: Texts.AntivirusReminder_SomethingWentWrong,
                primaryActionText: Texts.AntivirusSetup_UpdateFailedDialog_PrimaryActionText,
                secondaryActionText: Texts.Close_Text,
                primaryAction: async () => await TryAgain(),
                secondaryAction: OnClosePressed,
                analyticsName: "AntivirusReminderUpdateFailed");

            // Ends the method body. The local functions below run only when the dialog invokes its
            // action delegates.
            return;

            async Task TryAgain()
            {
                // Analytics is sent before the retry, so the click is recorded even if the update
                // then fails.
                SendAntivirusReminderButtonClickEvent("TryAgain");
                await _antivirusReminderManager.UpdateAntivirusReminder(selectedDateTime);
            }

            void OnClosePressed() => SendAntivirusReminderButtonClickEvent("Close");
        }

        /// <summary>
        /// Forget drops the analytics task, so a button press never waits on it.
        /// </summary>
        private void SendAntivirusReminderButtonClickEvent(string name) =>
            _analyticsController.TriggerButtonClickEvent("AntivirusSetAReminderFailed", name).Forget();
    }
}
