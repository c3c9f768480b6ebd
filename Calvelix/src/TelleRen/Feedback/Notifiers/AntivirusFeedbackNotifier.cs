/*
 * Shows the antivirus satisfaction survey when the user reaches the antivirus main router or
 * closes a scan result dialog, as long as nothing more pressing is on screen. Both event handlers
 * lead into ShowAntivirusFeedbackForm under one shared AsyncLock, so the checks and the dialog run
 * for one caller at a time. The form appears only when setup is not required, no scan-result
 * dialog is open, no threats await review, no scan is running and the survey service returns a
 * survey.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Threats;
using Calvelix.Application.Resources;
using Calvelix.Dialogs;
using Calvelix.Dialogs.Antivirus.Messages;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Setup;
using Calvelix.Infrastructure.Antivirus.Survey;
using Calvelix.Routing;
using Calvelix.Routing.Events;
using Calvelix.Routing.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Tasks;

namespace TelleRen.Feedback.Notifiers;

public class AntivirusFeedbackNotifier : IHandle<ActiveRouterChanged>, IHandle<ScanResultDialogClosed>
{
    private readonly ILegacyDialogManager _dialogManager;
    private readonly IAntivirusRateSurveyService _surveyService;
    private readonly IScanClient _scanClient;
    private readonly IThreatsStore _threatsStore;
    private readonly IAntivirusSetupProcessManager _antivirusSetupProcessManager;
    private readonly ITaskStarter _taskStarter;
    /// <summary>
    /// Both handlers share this lock, so a router change and a dialog close that arrive together do
    /// not check and show the form concurrently.
    /// </summary>
    private readonly AsyncLock _lock = new();

    public AntivirusFeedbackNotifier(
        ILegacyDialogManager dialogManager,
        IAntivirusRateSurveyService surveyService,
        IScanClient scanClient,
        IThreatsStore threatsStore,
        IAntivirusSetupProcessManager antivirusSetupProcessManager,
        ITaskStarter taskStarter
    )
    {
        _dialogManager = dialogManager;
        _surveyService = surveyService;
        _scanClient = scanClient;
        _threatsStore = threatsStore;
        _antivirusSetupProcessManager = antivirusSetupProcessManager;
        _taskStarter = taskStarter;
    }

    public Task HandleAsync(ActiveRouterChanged message, CancellationToken cancellationToken)
    {
        if (message.RouterType != RouterType.AntivirusMain)
        {
            return Task.CompletedTask;
        }

        // The work is fired and forgotten, so the router-change publisher does not wait on the
        // lock or the survey calls.
        _taskStarter.Forget(async () =>
        {
            using (await _lock.LockAsync())
            {
                await ShowAntivirusFeedbackForm();
            }
        });

        return Task.CompletedTask;
    }

    public async Task HandleAsync(ScanResultDialogClosed message, CancellationToken cancellationToken)
    {
        using (await _lock.LockAsync())
        {
            await ShowAntivirusFeedbackForm();
        }
    }

    private async Task ShowAntivirusFeedbackForm()
    {
        if (await CanShowFeedbackForm())
        {
            var survey = await _surveyService.GetSurvey();
            if (survey == null)
                return;

            await _dialogManager.LegacyShowAntivirusFeedbackFormDialog(survey);
        }
    }

    private async Task<bool> CanShowFeedbackForm()
    {
        // && short-circuits: setup is checked first, and the dialog and threat checks run only
        // when setup is not required.
        var canShow = !await _antivirusSetupProcessManager.IsSetupRequired()
               && !IsScanFinishedDialogOpen()
               && !_threatsStore.HasThreatsToReview;

        if (canShow)
        {
            // The scan client is queried only after the cheaper checks pass, and a default (false)
            // scanning value counts as not scanning.
            canShow = !(await _scanClient.IsScanning()).ValueOrDefault;
        }

        return canShow;
    }

    private bool IsScanFinishedDialogOpen()
    {
        // Scan-result dialogs are recognised by their description text, so changing these resource
        // strings changes what counts as open.
        return _dialogManager.IsDialogOpen(Texts.Antivirus_ScanResult_CancelledHasThreatsDescription)
               || _dialogManager.IsDialogOpen(Texts.Antivirus_ScanResult_FinishedHasThreatsDescription)
               || _dialogManager.IsDialogOpen(Texts.Antivirus_ScanResult_FinishedNoThreatsDescription);
    }
}
