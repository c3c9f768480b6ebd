/*
 * Runs a dialog that asks a diagnostics client to collect diagnostics, then reacts when the client
 * reports the result. The constructor subscribes to the client's completion event before
 * activation. Activation starts the collection. The completion handler looks at the returned id: a
 * blank id shows a warning with retry, guide and contact options, and any other id closes this
 * dialog and opens the dialog that shows the id. The handler is detached by Cancel and by a
 * closing deactivation.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Dialogs.DialogTemplate;
using Calvelix.Application.Resources;
using Calvelix.Utilities;

namespace Calvelix.Dialogs.Diagnostics.ViewModels
{
    public class DiagnosticsCollectionDialogViewModel : DialogScreen
    {
        public delegate DiagnosticsCollectionDialogViewModel Factory(string tag, string description);
        
        private readonly IDiagnosticsClient _diagnosticsClient;
        private readonly string _tag;
        private readonly string _description;
        
        public DiagnosticsCollectionDialogViewModel(IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            ILegacyDialogManager dialogManager,
            IDiagnosticsClient diagnosticsClient,
            ICultureController cultureController,
            string description,
            string tag) : base(eventAggregator,
            analyticsController,
            dialogManager,
            cultureController)
        {
            _diagnosticsClient = diagnosticsClient;
            _description = description;
            _tag = tag;
            
            // Subscribing here, before ActivateAsync starts the collection, means a completion
            // raised during that call still reaches the handler.
            SubscribeToEvents();
        }
        
        public Action CloseAction => async () => await TryCloseAsync();
        
        public async Task Cancel()
        {
            await TryCloseAsync();
            UnsubscribeFromEvents();
        }

        internal override async Task ActivateAsync()
        {
            await base.ActivateAsync();

            // The collection call is awaited before the screen-view event, so that event is sent
            // only after CollectDiagnostics returns.
            await CollectDiagnostics();
            
            AnalyticsController.TriggerScreenViewEvent($"Dialog|{DialogIconType.Info}", "DiagnosticsCollection").Forget();
        }

        internal override Task DeactivateAsync(bool close)
        {
            // Only a closing deactivation detaches the handler, so a dialog that is deactivated
            // but kept open still receives the completion event.
            if (close) UnsubscribeFromEvents();
            
            return Task.CompletedTask;
        }

        private async Task CollectDiagnostics()
        {
            await _diagnosticsClient.CollectDiagnostics(_tag, _description);
        }
        
        private void SubscribeToEvents()
        {
            _diagnosticsClient.OnDiagnosticsCollectionCompleted += DiagnosticsClientCollectionCompleted;
        }
        
        private void UnsubscribeFromEvents()
        {
            _diagnosticsClient.OnDiagnosticsCollectionCompleted -= DiagnosticsClientCollectionCompleted;
        }
        
        private async void DiagnosticsClientCollectionCompleted(object sender, string diagnosticsId)
        {
            // A null, empty or whitespace id is the only failure signal handled here.
            if (string.IsNullOrWhiteSpace(diagnosticsId))
            {
                await DialogManager.Show(DialogIconType.Warning, Texts.Diagnostics_FailedToCollect, Texts.Diagnostics_FailedToCollect_ChatWithUs, null, Texts.PaymentScreen_PaymentFailed_ButtonToTryAgain, Texts.ModalDialogManager_SeeAGuide, Texts.ContactSupport,
                    async () => await CollectDiagnostics(), 
                    async () => await PublishMessageSilently(new ShowBrowserMessage(LinkType.CollectDiagnosticsFailedGuide)),
                    async() => await PublishMessageSilently(new ShowBrowserMessage(LinkType.ContactUs)),
                    null, "CollectDiagnosticsFailure");
                
                // The dialog closes and detaches only after the warning dialog's Show call has
                // returned.
                await Cancel();
                
                return;
            }
            
            // On success this dialog is closed and unsubscribed first, then the id dialog is
            // opened.
            await Cancel();

            await DialogManager.LegacyShowDiagnosticsCollectedWithId(diagnosticsId);
        }
    }
}
