/*
 * Modal that runs diagnostics collection for the current user and reports the outcome. Show opens
 * the modal and then collects. Collection passes the current user's email to the diagnostics
 * service and stores the result in a bindable flag. It then waits a second and closes the modal.
 * On failure it opens an error dialog whose callbacks either retry through Show or publish a
 * contact-us message. ShowSuccess only displays the success state for a second before closing.
 */
using Caliburn.Micro;
using Calvelix.Domain;
using Calvelix.Domain.Settings;
using Calvelix.Application.Languages;
using Calvelix.Settings;
using Calvelix.Settings.Messages;
using System;
using System.Threading.Tasks;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Utils;
using Calvelix.Domain.Analytics;

namespace Calvelix.ModalDialogs.Diagnostics
{
    public class DiagnosticsCollectionModalViewModel : ModalAppScreen
    {
        private readonly IDiagnostics mDiagnostics;
        private readonly UserManager mUserManager;
        /// <summary>
        /// Backing field for the bound flag; the setter goes through Set so property-change
        /// notification reaches the view.
        /// </summary>
        private bool mIsDiagnosticsCollectionSucceeded;

        public DiagnosticsCollectionModalViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IModalDialogManager modalDialogManager
            , IDiagnostics diagnostics, UserManager userManager) : base(eventAggregator, analyticsController, modalDialogManager)
        {
            mDiagnostics = diagnostics;
            mUserManager = userManager;
        }

        public bool IsDiagnosticsCollectionSucceeded
        {
            get { return mIsDiagnosticsCollectionSucceeded; }
            set
            {
                Set(ref mIsDiagnosticsCollectionSucceeded, value);
            }
        }

        /// <summary>
        /// Returns true only when the diagnostics service reported success; it returns false on a
        /// reported failure or on a DomainException.
        /// </summary>
        public async Task<bool> Show()
        {
            await ShowModal();
            return await CollectDiagnostics();
        }

        public async Task ShowSuccess()
        {
            await ShowModal();
            IsDiagnosticsCollectionSucceeded = true;
            await Task.Delay(1000);

            // The flag is reset before closing so it is not left true for a later run.
            IsDiagnosticsCollectionSucceeded = false;
            Cancel();
        }

        public void Cancel()
        {
            TryClose();
        }

        private async Task<bool> CollectDiagnostics()
        {
            try
            {
                var diagnostics = mDiagnostics;
                var user = await mUserManager.GetCurrentUser();
                IsDiagnosticsCollectionSucceeded = await diagnostics.CollectDiagnostics(user.Email);

                // The modal stays on screen for one second in both outcomes before it closes.
                await Task.Delay(1000); // Close modal
                Cancel();

                if (IsDiagnosticsCollectionSucceeded)
                {
                    return true;
                }

                // The dialog's result is ignored. A retry starts a separate Show run, and this
                // call still returns false.
                await ModalDialogManager.ShowError(new LocalizedString(LanguageKeys.title_something_went_wrong),
                    new LocalizedString(LanguageKeys.description_diagnostics_something_went_wrong),
                    null, new LocalizedString(LanguageKeys.btn_diagnostics_report_without_collection),
                    null,new LocalizedString(LanguageKeys.btn_common_report), RetryDiagnosticsCollection,
                    null, ShowContactUs, null, false);

                return false;
            }
            catch (DomainException)
            {
                // A DomainException from the user lookup or collection closes the modal without
                // any error dialog. Other exception types propagate.
                Cancel();
                return false;
            }
        }

        /// <summary>
        /// This is async void so it fits the error dialog's parameterless callback slot; the
        /// retried run's bool result is dropped, and a repeated failure shows the error dialog
        /// again.
        /// </summary>
        private async void RetryDiagnosticsCollection()
        {
            await Show();
        }

        private void ShowContactUs()
        {
            EventAggregator.BeginPublish(new ShowContactUsMessage());
        }
    }
}
