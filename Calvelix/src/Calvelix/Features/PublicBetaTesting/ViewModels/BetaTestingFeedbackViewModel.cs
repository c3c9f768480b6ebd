/*
 * Backs a beta feedback screen where the user types an explanation and sends diagnostics. The send
 * command passes the explanation to the diagnostics client. On success it clears the text, raises
 * the stored count of sent tickets, returns to the previous screen and shows a thank-you dialog.
 * On failure it shows a warning dialog that offers to open the contact page. The header text is
 * looked up once, at construction.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using FluentResults;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Commands;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Models;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Routing.Models;
using Calvelix.Utilities;

namespace Calvelix.Features.PublicBetaTesting.ViewModels;

public class BetaTestingFeedbackViewModel : AppScreen, IWithHeader
{
    private readonly IDialogNotifier _dialogNotifier;
    private readonly IAppNavigator _appNavigator;
    private readonly ISettingsStorage _settings;
    private readonly IDiagnosticsClient _diagnosticsClient;
    private bool _isConfirmed;
    private string _explanation = string.Empty;

    public BetaTestingFeedbackViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IDiagnosticsClient diagnosticsClient,
        ISettingsStorage settings,
        IDialogNotifier dialogNotifier,
        IAppNavigator appNavigator)
        : base(eventAggregator, analyticsController)
    {
        _diagnosticsClient = diagnosticsClient;
        _settings = settings;
        _dialogNotifier = dialogNotifier;
        _appNavigator = appNavigator;
        // The predicate reads SendDiagnosticsCommand only when it is evaluated, which is after the
        // constructor has assigned it. It reports the command as unavailable while a send is still
        // running, so repeated clicks do not start a second collection.
        SendDiagnosticsCommand = new AsyncRelayCommand(
            SendDiagnostics,
            () => !SendDiagnosticsCommand.IsRunning);

        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("PublicBetaTesting_Feedback_Header")
        };
    }

    public AsyncRelayCommand SendDiagnosticsCommand { get; }

    public string Explanation
    {
        get => _explanation;
        set => Set(ref _explanation, value);
    }

    public bool IsConfirmed
    {
        get => _isConfirmed;
        set => Set(ref _isConfirmed, value);
    }

    public NavigationScreenHeaderModel HeaderModel { get; }

    /// <summary>
    /// The collection result decides which of the two branches does any work. The success steps run
    /// in order: the explanation is cleared first so the text does not linger in this view model,
    /// then the counter is raised. The dialog is shown only after navigating back, so it appears
    /// over the previous screen.
    /// </summary>
    private async Task SendDiagnostics()
    {
        Result result = await _diagnosticsClient.CollectDiagnostics("from_beta_feedback", Explanation);
        await result.OnSuccessAsync(async () =>
        {
            Explanation = string.Empty;
            await _settings.IncreaseTimesTicketsSent();
            await _appNavigator.GoToPreviousScreen();
            await ShowBugReported();
        });

        await result.OnFailureAsync(ShowDiagnosticsCollectionFailedDialog);
    }

    private async Task ShowDiagnosticsCollectionFailedDialog()
    {
        await _dialogNotifier.Show(ProductType.General, new DialogModel
        {
            Type = DialogIconType.Warning,
            MainText = Texts.BugFailedToReport_Title,
            Description = Texts.BugFailedToReport_Description,
            SecondaryAction = (Texts.BugFailedToReport_SecondaryActionText, () => { }),
            TertiaryAction = (Texts.BugFailedToReport_TertiaryActionText, () => PublishMessageSilently(new ShowBrowserMessage(LinkType.ContactUs)).Forget())
        });
    }

    private async Task ShowBugReported()
    {
        await _dialogNotifier.Show(ProductType.General, new DialogModel
        {
            Type = DialogIconType.Success,
            MainText = Texts.BugReported_BugReported,
            Description = Texts.BugReported_ThanksForHelpingUsImprove,
            PrimaryAction = (Texts.BugReported_BrowseGuides, async () => await PublishMessageSilently(new ShowBrowserMessage(LinkType.HelpMoreGuides)))
        });
    }
}
