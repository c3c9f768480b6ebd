/*
 * Extends IDialogManagerBase with named dialogs for connectivity help, diagnostics collection,
 * subscription expiry, feedback, scan results, VPN features, loading and progress overlays, and
 * the notification center inbox. Besides showing dialogs, it can close one by description string
 * or by DialogScreen type, and it can report whether a dialog with a given description is open.
 */
using Caliburn.Micro;
using TelleRen.Scan.Models;
using Calvelix.Dialogs.Feedback.Models;
using Calvelix.Dialogs.Progress;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.NotificationCenter.Models;
using Calvelix.Home;
using Calvelix.Infrastructure.Antivirus.Survey;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Dialogs;

public interface ILegacyDialogManager : IDialogManagerBase
{
    Task LegacyShowConnectivityFeedback();
    Task LegacyShowProblemSolutions(ConnectivityIssuesType type);
    Task LegacyShowDiagnosticsCollection(string tag, string description);
    Task LegacyShowDiagnosticsCollectedWithId(string id);
    Task LegacyShowTooManyAttemptsDiagnosticsCollection();
    Task LegacyShowSuccess();
    Task LegacyShowSubscriptionExpired(bool isTrial);
    /// <summary>
    /// postponedUntil is nullable, so a call may pass no date.
    /// </summary>
    Task LegacyShowFeedback(Domain.Feedback.Feedback feedback, DateTime? postponedUntil);
    Task LegacyShowKillSwitchNotification();
    Task LegacyShowScanResult(ScanResultModel scanResult);
    /// <summary>
    /// Completes when the dialog closes; Settings when the user chose to open the antivirus settings.
    /// </summary>
    Task<DialogResult> ShowStartFailedScanDialog();
    Task LegacyShowIpRotatorInfo();
    /// <summary>
    /// Unlike most members, this is synchronous and returns void, so callers cannot await the
    /// display; LegacyCloseLoading returns a Task.
    /// </summary>
    void LegacyShowLoading();
    Task LegacyCloseLoading();
    Task LegacyShowRestoreAndExcludeThreatsDialog(Action primaryAction);
    Task LegacyShowAntivirusReminderDialog();
    Task LegacyShowUnsecureNetworkRecommendationDialog();
    Task LegacyShowFeatureFeedbackDialog(FeatureFeedbackDialogModel model);
    Task LegacyShowAntivirusFeedbackFormDialog(AntivirusSurvey survey);
    Task LegacyShowDedicatedIpRemovalDialog(int dedicatedIpId);
    Task LegacyShowNotificationCenterInbox(List<InAppNotification> inAppNotifications);
    Task LegacyCloseWindow(string description);
    /// <summary>
    /// Closes by DialogScreen type instead of by description string.
    /// </summary>
    Task LegacyCloseWindow<T>() where T : DialogScreen;
    Task LegacyShowPauseVpnSchedule();
    /// <summary>
    /// Takes a description string, as LegacyCloseWindow(string) does, and answers with a plain bool
    /// rather than a Task.
    /// </summary>
    bool IsDialogOpen(string description);
    Task LegacyShowSomethingWentWrongDialog(string analyticsName = null);
    /// <summary>
    /// LegacyCloseProgressDialog takes no argument, so it is not given which ProgressDialogModel to
    /// close.
    /// </summary>
    Task LegacyShowProgressDialog(ProgressDialogModel dialogModel);
    Task LegacyCloseProgressDialog();
}
