/*
 * Defines the dialog operations available to the rest of the app. Callers can build a generic
 * dialog from texts and actions, or show a prepared DialogScreen. There are also ready-made
 * dialogs for service restart, connectivity, diagnostics, subscription expiry and feedback, plus a
 * loading overlay.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Languages;
using Calvelix.Dialogs.GenericDialog;
using Calvelix.Domain.Feedback;
using Calvelix.Notifications.HomeNotifications.ViewModels;
using Calvelix.Home;

namespace Calvelix.Dialogs;

public interface IDialogManager
{
    /// <summary>
    /// Only the icon type is required. Every text, action and the changelog default to null, and
    /// the close button defaults to visible.
    /// </summary>
    Task Show(GenericDialogIconType genericDialogType, LocalizedString message = null, LocalizedString description = null, LocalizedString extraWarningText = null, LocalizedString primaryActionText = null, LocalizedString secondaryActionText = null, LocalizedString tertiaryActionText = null, Action primaryAction = null, Action secondaryAction = null, Action tertiaryAction = null, Action closeButtonAction = null, bool isCloseButtonVisible = true, string changelog = null);

    Task Show(DialogScreen modalScreen);

    Task ShowServiceRestart();

    Task ShowAutoconnectError();

    Task ShowConnectivityFeedback();

    Task ShowProblemSolutions(ConnectivityIssuesType type);

    Task ShowDiagnosticsCollection(string explanation);

    Task ShowSuccess();

    Task ShowSubscriptionExpired(bool isTrial);

    Task ShowFeedback(Domain.Feedback.Feedback feedback, DateTime? postponedUntil);

    /// <summary>
    /// Unlike the Task-returning dialogs above, this and the loading methods return nothing to
    /// await.
    /// </summary>
    void ShowAsDialog(Screen screen);

    void ShowLoading();

    void CloseLoading();
}
