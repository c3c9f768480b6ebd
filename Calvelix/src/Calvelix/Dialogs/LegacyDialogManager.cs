using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autofac;
using TelleRen.Feedbacks.ViewModels;
using TelleRen.Scan.Dialogs;
using TelleRen.Scan.Models;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.Notifications.Dialogs.Extensions;
using Calvelix.Common.Notifications.Dialogs.Managers;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Notifications.Dialogs.Rules;
using Calvelix.Dialogs.Antivirus;
using Calvelix.Dialogs.Antivirus.AntivirusReminder;
using Calvelix.Dialogs.ConnectivityIssues.ViewModels;
using Calvelix.Dialogs.DedicatedIp;
using Calvelix.Dialogs.Diagnostics.ViewModels;
using Calvelix.Dialogs.DialogTemplate;
using Calvelix.Dialogs.Feedback.Models;
using Calvelix.Dialogs.Feedback.ViewModels;
using Calvelix.Dialogs.KillSwitch;
using Calvelix.Dialogs.PauseVpn;
using Calvelix.Dialogs.Progress;
using Calvelix.Dialogs.Success;
using Calvelix.Domain.NotificationCenter.Models;
using Calvelix.Domain.Settings;
using Calvelix.Feedback;
using Calvelix.Home;
using Calvelix.Infrastructure.Antivirus.Survey;
using Calvelix.NotificationCenter.ViewModels;
using Calvelix.Utilities;
using DomainFeedback = Calvelix.Domain.Feedback.Feedback;

namespace Calvelix.Dialogs;

/// <summary>
/// Shows the VPN app's dialogs, each by its view model; the simple ones are generic dialogs with
/// texts. The loader and progress dialogs go through the dialog notifier's loader.
/// </summary>
public class LegacyDialogManager : DialogManagerBase, ILegacyDialogManager
{
    /// <summary>
    /// Resolves view models whose constructors need arguments passed as typed or named parameters.
    /// </summary>
    private readonly ILifetimeScope _scope;
    private readonly IDialogNotifier _dialogNotifier;

    public LegacyDialogManager(IDialogWindowManager dialogWindowManager,
        IViewModelProvider viewModelProvider,
        SettingsStorage settingsStorage,
        GenericDialogViewModel.Factory genericDialogFactory,
        IDialogNotifierRule dialogNotifierRule,
        ILifetimeScope scope,
        IDialogNotifier dialogNotifier)
        : base(dialogWindowManager, viewModelProvider, settingsStorage, genericDialogFactory, dialogNotifierRule)
    {
        _scope = scope;
        _dialogNotifier = dialogNotifier;
    }

    public Task LegacyShowConnectivityFeedback() => Show<ConnectivityFeedbackDialogViewModel>();

    public Task LegacyShowProblemSolutions(ConnectivityIssuesType type) => Show<ConnectivityIssuesSolutionsDialogViewModel>(type);

    public Task LegacyShowDiagnosticsCollection(string tag, string description)
    {
        // Both arguments are strings, so they are handed over by name.
        var dialog = _scope.Resolve<DiagnosticsCollectionDialogViewModel>(
            new NamedParameter("description", description),
            new NamedParameter("tag", tag));

        return Show(dialog);
    }

    public Task LegacyShowDiagnosticsCollectedWithId(string id) => Show<DiagnosticsSentWithIdViewModel>(id);

    /// <summary>
    /// Reuses the diagnostics dialog with a fixed tag and a fixed description.
    /// </summary>
    public Task LegacyShowTooManyAttemptsDiagnosticsCollection() =>
        LegacyShowDiagnosticsCollection("TooManyLoginAttempts", Texts.CollectDiagnostics_TooManyLoginAttempts);

    public Task LegacyShowSuccess() => Show<SuccessDialogViewModel>();

    /// <summary>
    /// Trial and paid expiry differ only in the header text; both are logged as
    /// SubscriptionExpired.
    /// </summary>
    public Task LegacyShowSubscriptionExpired(bool isTrial) =>
        Show(DialogIconType.Warning,
            isTrial
                ? Texts.HomeScreen_SubscriptionExpiredHeader_HeaderText_WhenTrialExpired
                : Texts.HomeScreen_SubscriptionExpiredHeader_HeaderText_WhenSubscriptionExpired,
            primaryActionText: Texts.OkScreen_ButtonText_GotIt,
            analyticsName: "SubscriptionExpired");

    public Task LegacyShowFeedback(DomainFeedback feedback, DateTime? postponedUntil)
    {
        // Boxed into the parameter list, a null postponedUntil could not be matched by its type.
        var dialog = _scope.Resolve<FeedbackViewModel>(
            new TypedParameter(typeof(DomainFeedback), feedback),
            new TypedParameter(typeof(DateTime?), postponedUntil));

        return Show(dialog);
    }

    public Task LegacyShowKillSwitchNotification() => Show<KillSwitchNotificationDialogViewModel>();

    public Task LegacyShowScanResult(ScanResultModel scanResult) => Show<ScanResultDialogViewModel>(scanResult);

    /// <summary>
    /// Starts as Closed, and only the primary action sets Settings, so every other way out of the
    /// dialog returns Closed.
    /// </summary>
    public async Task<DialogResult> ShowStartFailedScanDialog()
    {
        var result = DialogResult.Closed;
        await Show(DialogIconType.Warning,
            Texts.Antivirus_ScanStartFailedDialog_Message,
            Texts.Antivirus_ScanStartFailedDialog_Description,
            primaryActionText: Texts.Antivirus_ScanStartFailedDialog_PrimaryActionText,
            primaryAction: () => result = DialogResult.Settings,
            analyticsName: "ScanStartFailed");
        // Read after Show has completed, by which time the primary action has run if the user
        // chose it.
        return result;
    }

    public Task LegacyShowIpRotatorInfo() =>
        Show(DialogIconType.Info,
            Texts.IpRotator_Title,
            Texts.IpRotator_Description,
            primaryActionText: Texts.OkScreen_ButtonText_GotIt,
            analyticsName: "IpRotatorInfo");

    /// <summary>
    /// Not awaited: the loader starts and the method returns at once. LegacyCloseLoading hides it.
    /// </summary>
    public void LegacyShowLoading() => _dialogNotifier.ShowLoader().Forget();

    /// <summary>
    /// Closes the same loader as LegacyCloseProgressDialog, so either call also hides a loader
    /// opened by the other path.
    /// </summary>
    public Task LegacyCloseLoading() => _dialogNotifier.CloseLoader();

    public Task LegacyShowRestoreAndExcludeThreatsDialog(Action primaryAction) => Show<RestoreAndExcludeThreatsViewModel>(primaryAction);

    public Task LegacyShowAntivirusReminderDialog() => Show<AntivirusReminderDialogViewModel>();

    public Task LegacyShowUnsecureNetworkRecommendationDialog() =>
        Show(DialogIconType.Warning,
            Texts.NotificationSettings_VpnSection_UnsecureNetworkDected_Title,
            Texts.NotificationSettings_VpnSection_UnsecureNetworkDected_Description,
            primaryActionText: Texts.OkScreen_ButtonText_GotIt,
            analyticsName: "UnsecureNetworkRecommendation");

    public Task LegacyShowFeatureFeedbackDialog(FeatureFeedbackDialogModel model) => Show<FeatureFeedbackDialogViewModel>(model);

    public Task LegacyShowAntivirusFeedbackFormDialog(AntivirusSurvey survey) => Show<FeedbackFormViewModel>(survey);

    public Task LegacyShowDedicatedIpRemovalDialog(int dedicatedIpId) => Show<DedicatedIpRemovalDialogViewModel>(dedicatedIpId);

    public Task LegacyShowNotificationCenterInbox(List<InAppNotification> inAppNotifications)
    {
        // Given as IEnumerable rather than List. Autofac matches a TypedParameter by the exact
        // type given, so it must equal the constructor's parameter type.
        var dialog = _scope.Resolve<NotificationCenterInboxDialogViewModel>(
            new TypedParameter(typeof(IEnumerable<InAppNotification>), inAppNotifications));

        return Show(dialog);
    }

    public Task LegacyCloseWindow(string description) => TryCloseDialog(description);

    public Task LegacyCloseWindow<T>() where T : DialogScreen => TryCloseDialog<T>();

    public Task LegacyShowPauseVpnSchedule() => Show<PauseVpnDialogViewModel>();

    /// <summary>
    /// With no name given, null is passed on as the analytics name.
    /// </summary>
    public Task LegacyShowSomethingWentWrongDialog(string analyticsName = null) =>
        Show(DialogIconType.Warning,
            Texts.DynamicOnboarding_GenericError_SomethingWentWrong,
            Texts.DynamicOnboarding_GenericError_SomethingWentWrongDetails,
            primaryActionText: Texts.OkScreen_ButtonText_GotIt,
            analyticsName: analyticsName);

    /// <summary>
    /// Only the text carries over from the model into the loader. A null text is passed on as is.
    /// </summary>
    public Task LegacyShowProgressDialog(ProgressDialogModel dialogModel) =>
        _dialogNotifier.ShowLoader(new Calvelix.Common.Notifications.Dialogs.Models.LoaderDialogModel { Text = dialogModel.Text });

    /// <summary>
    /// Calls the same CloseLoader as LegacyCloseLoading.
    /// </summary>
    public Task LegacyCloseProgressDialog() => _dialogNotifier.CloseLoader();
}
