using System;
using System.Threading.Tasks;
using Autofac;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Common.Notifications.Dialogs.Extensions;
using Calvelix.Common.Notifications.Dialogs.Managers;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Notifications.Dialogs.Rules;
using Calvelix.Dialogs.ConnectivityIssues.ViewModels;
using Calvelix.Dialogs.Diagnostics.ViewModels;
using Calvelix.Dialogs.DialogTemplate;
using Calvelix.Dialogs.GenericDialog;
using Calvelix.Dialogs.Service;
using Calvelix.Dialogs.Success;
using Calvelix.Domain.Settings;
using Calvelix.Feedback;
using Calvelix.Home;
using Calvelix.Utilities;
using DomainFeedback = Calvelix.Domain.Feedback.Feedback;

namespace Calvelix.Dialogs;

/// <summary>
/// Shows the app's dialogs, each by its view model; a dialog of translated texts is the generic
/// dialog.
/// </summary>
public class DialogManager : DialogManagerBase, IDialogManager
{
    private readonly ILifetimeScope _scope;
    private readonly IDialogNotifier _dialogNotifier;

    public DialogManager(IDialogWindowManager dialogWindowManager,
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

    /// <summary>
    /// Shown as the generic dialog: the extra warning and the changelog follow the description. The
    /// close button is always there; its action runs when the dialog is closed with it.
    /// </summary>
    public Task Show(GenericDialogIconType genericDialogType,
        LocalizedString message = null,
        LocalizedString description = null,
        LocalizedString extraWarningText = null,
        LocalizedString primaryActionText = null,
        LocalizedString secondaryActionText = null,
        LocalizedString tertiaryActionText = null,
        Action primaryAction = null,
        Action secondaryAction = null,
        Action tertiaryAction = null,
        Action closeButtonAction = null,
        bool isCloseButtonVisible = true,
        string changelog = null)
    {
        // Null and empty parts are dropped, and the rest are joined with a blank line. For
        // example, description "A" with no warning and changelog "B" gives "A\n\nB". When all
        // three are null, the result is "".
        var fullDescription = string.Join("\n\n",
            new[] { description?.ToString(), extraWarningText?.ToString(), changelog }.Where(text => !string.IsNullOrEmpty(text)));

        // No analyticsName is passed, so this overload gives the dialog none.
        return Show(ToDialogIconType(genericDialogType),
            message?.ToString(),
            fullDescription,
            primaryActionText: primaryActionText?.ToString(),
            secondaryActionText: secondaryActionText?.ToString(),
            tertiaryActionText: tertiaryActionText?.ToString(),
            primaryAction: primaryAction,
            secondaryAction: secondaryAction,
            tertiaryAction: tertiaryAction,
            closeButtonAction: closeButtonAction);
    }

    public Task ShowServiceRestart() => Show<ServiceRestartDialogViewModel>();

    public Task ShowAutoconnectError() =>
        Show(DialogIconType.Info,
            Texts.AutoConnect_ModalError_Header3_Text,
            Texts.AutoConnect_ModalError_Details3_Text,
            primaryActionText: Texts.OkScreen_ButtonText_GotIt,
            analyticsName: "AutoConnectLocationUnavailable");

    public Task ShowConnectivityFeedback() => Show<ConnectivityFeedbackDialogViewModel>();

    /// <summary>
    /// The issue type is handed to the solutions dialog's factory as its only argument.
    /// </summary>
    public Task ShowProblemSolutions(ConnectivityIssuesType type) => Show<ConnectivityIssuesSolutionsDialogViewModel>(type);

    /// <summary>
    /// The tag is always "DiagnosticsCollection". NamedParameter matches the constructor parameter
    /// names "description" and "tag", so renaming either one breaks resolution at runtime rather
    /// than at compile time.
    /// </summary>
    public Task ShowDiagnosticsCollection(string explanation)
    {
        var dialog = _scope.Resolve<DiagnosticsCollectionDialogViewModel>(
            new NamedParameter("description", explanation),
            new NamedParameter("tag", "DiagnosticsCollection"));

        return Show(dialog);
    }

    public Task ShowSuccess() => Show<SuccessDialogViewModel>();

    public Task ShowSubscriptionExpired(bool isTrial) =>
        Show(DialogIconType.Warning,
            isTrial
                ? Texts.HomeScreen_SubscriptionExpiredHeader_HeaderText_WhenTrialExpired
                : Texts.HomeScreen_SubscriptionExpiredHeader_HeaderText_WhenSubscriptionExpired,
            primaryActionText: Texts.OkScreen_ButtonText_GotIt,
            analyticsName: "SubscriptionExpired");

    public Task ShowFeedback(DomainFeedback feedback, DateTime? postponedUntil)
    {
        // TypedParameter matches by type. DateTime? and DateTime are different types, so the
        // constructor must take DateTime? for postponedUntil to bind.
        var dialog = _scope.Resolve<FeedbackViewModel>(
            new TypedParameter(typeof(DomainFeedback), feedback),
            new TypedParameter(typeof(DateTime?), postponedUntil));

        return Show(dialog);
    }

    /// <summary>
    /// The explicit implementation discards the task, so callers through the interface cannot await
    /// the dialog or observe its failures.
    /// </summary>
    void IDialogManager.ShowAsDialog(Screen screen) => ShowAsDialog(screen).Forget();

    /// <summary>
    /// Neither loader call is awaited, so the indicator may not be visible yet when this returns.
    /// </summary>
    public void ShowLoading() => _dialogNotifier.ShowLoader().Forget();

    public void CloseLoading() => _dialogNotifier.CloseLoader().Forget();

    /// <summary>
    /// Download maps to Upload and Refresh maps to Resume. Any other value, including members added
    /// later, falls back to Warning.
    /// </summary>
    private static DialogIconType ToDialogIconType(GenericDialogIconType type) => type switch
    {
        GenericDialogIconType.Info => DialogIconType.Info,
        GenericDialogIconType.Download => DialogIconType.Upload,
        GenericDialogIconType.Refresh => DialogIconType.Resume,
        _ => DialogIconType.Warning
    };
}
