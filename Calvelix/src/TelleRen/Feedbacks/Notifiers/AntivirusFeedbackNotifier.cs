/*
 * Decides when to offer the antivirus rating survey. It tracks whether the antivirus main screen
 * is open and tries to show the feedback dialog when that screen opens or when a scan result
 * dialog closes. All three handlers run under one async lock, so the open flag and a dialog
 * attempt never interleave. A handler waits while another one is still awaiting the survey dialog.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Scan.ViewModels;
using Calvelix.Application.Resources;
using Calvelix.Dialogs;
using Calvelix.Infrastructure.Antivirus.Survey;
using Calvelix.Dialogs.Antivirus.Messages;
using Calvelix.Infrastructure.Antivirus.Clients;
using TelleRen.Threats;
using Calvelix.Routing.Events;
using Calvelix.Utilities;

namespace TelleRen.Feedbacks.Notifiers
{
    public class AntivirusFeedbackNotifier :
        IHandle<ScreenOpened>,
        IHandle<ScreenClosed>,
        IHandle<ScanResultDialogClosed>
    {
        private readonly ILegacyDialogManager _dialogManager;
        private readonly IAntivirusRateSurveyService _surveyService;
        private readonly IScanClient _scanClient;
        private readonly IThreatsStore _threatsStore;
        private bool _isAntivirusScreenOpen;
        /// <summary>
        /// Shared by all handlers and held across the awaited dialog call in
        /// ShowAntivirusFeedbackForm.
        /// </summary>
        private readonly AsyncLock _lock = new();

        public AntivirusFeedbackNotifier( ILegacyDialogManager dialogManager, IAntivirusRateSurveyService surveyService, IScanClient scanClient,
            IThreatsStore threatsStore )
        {
            _dialogManager = dialogManager;
            _surveyService = surveyService;
            _scanClient = scanClient;
            _threatsStore = threatsStore;
        }

        public async Task HandleAsync( ScreenOpened message, CancellationToken cancellationToken )
        {
            if ( message.NewScreen is AntivirusMainViewModel )
            {
                using ( await _lock.LockAsync() )
                {
                    // The flag is set before the attempt so that CanShowFeedbackForm sees the
                    // screen as open.
                    _isAntivirusScreenOpen = true;
                    await ShowAntivirusFeedbackForm();
                }
            }
        }

        public async Task HandleAsync( ScreenClosed message, CancellationToken cancellationToken )
        {
            if ( message.ClosedScreen is AntivirusMainViewModel )
            {
                using ( await _lock.LockAsync() )
                {
                    _isAntivirusScreenOpen = false;
                }
            }
        }

        public async Task HandleAsync( ScanResultDialogClosed message, CancellationToken cancellationToken )
        {
            using ( await _lock.LockAsync() )
            {
                await ShowAntivirusFeedbackForm();
            }
        }

        private async Task ShowAntivirusFeedbackForm()
        {
            if ( await CanShowFeedbackForm() )
            {
                var survey = await _surveyService.GetSurvey();
                // A null survey ends the attempt without a dialog.
                if ( survey == null ) return;

                await _dialogManager.LegacyShowAntivirusFeedbackFormDialog( survey );
            }
        }

        private async Task<bool> CanShowFeedbackForm()
        {
            // The checks run left to right and stop at the first failure, so the scan client is
            // queried only after the local checks pass. A null scanning answer counts as not
            // scanning.
            return _isAntivirusScreenOpen && !IsScanFinishedDialogOpen() &&
                   !_threatsStore.HasThreatsToReview && !(await _scanClient.IsScanning()).GetValueOrDefault(false);
        }

        private bool IsScanFinishedDialogOpen()
        {
            // Result dialogs are recognised by their description texts, so these must match the
            // texts the result dialogs are opened with.
            return _dialogManager.IsDialogOpen( Texts.Antivirus_ScanResult_CancelledHasThreatsDescription )
                   || _dialogManager.IsDialogOpen( Texts.Antivirus_ScanResult_FinishedHasThreatsDescription )
                   || _dialogManager.IsDialogOpen( Texts.Antivirus_ScanResult_FinishedNoThreatsDescription );
        }
    }
}
