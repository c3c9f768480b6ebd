/*
 * Lets the user send a diagnostics report with a free-text explanation from the settings area.
 * SendDiagnosticsCommand runs Send, which compares the time of the last successful collection
 * against the configured interval. Within that interval Send only shows the bug-reported dialog;
 * otherwise it asks the diagnostics client to collect. After a success the handler increments the
 * sent-tickets counter, records the time, clears the explanation and shows the same dialog; after
 * a failure it shows a warning dialog with a contact link. The timestamp lives only in this
 * instance, so each new view model starts without a previous send.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using FluentResults;
using Calvelix.Application;
using Calvelix.Application.Processes.Strategies;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Models;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.Settings.ViewModels;

public class SendDiagnosticsViewModel : AppScreen, IWithHeader
{
    private readonly IDialogNotifier _dialogNotifier;
    private readonly ISettingsStorage _settings;
    private readonly DiagnosticsOptions _options;

    private readonly IDiagnosticsClient _diagnosticsClient;

    private readonly ITimeProvider _timeProvider;
    private bool _isConfirmed;

    /// <summary>
    /// DateTime.MinValue means this instance has not yet sent anything, so the first interval check
    /// starts from the earliest possible time.
    /// </summary>
    private DateTime _diagnosticsCollectionTimestamp = DateTime.MinValue;
    private string _explanation = string.Empty;

    public SendDiagnosticsViewModel(IEventAggregator eventAggregator,
                                    IAnalyticsController analyticsController,
                                    IDiagnosticsClient diagnosticsClient,
                                    ISettingsStorage settings,
                                    ITimeProvider timeProvider,
                                    IDialogNotifier dialogNotifier,
                                    DiagnosticsOptions options) : base(eventAggregator,
                                                                       analyticsController)
    {
        _diagnosticsClient = diagnosticsClient;
        _settings = settings;
        _timeProvider = timeProvider;
        _dialogNotifier = dialogNotifier;
        _options = options;
        // The can-execute predicate reports false while Send is still running, which blocks a
        // second send from overlapping the first; the lambda reads the property only when invoked,
        // after the assignment has finished.
        SendDiagnosticsCommand = new AsyncRelayCommand(Send, () => !SendDiagnosticsCommand.IsRunning);
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation(nameof(Texts.HelpOptions_ReportABug)),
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
    /// Inside the throttle window the user gets the same success dialog as after a real send, but
    /// no diagnostics are collected.
    /// </summary>
    private async Task Send()
    {
        if (!IsDiagnosticsCollectionIntervalPassed())
        {
            await ShowBugReported();
            return;
        }

        await SendDiagnostics();
    }

    private async Task SendDiagnostics()
    {
        // The source tag "from_settings" and the current explanation are passed to the client,
        // which returns a FluentResults result.
        var result = await _diagnosticsClient.CollectDiagnostics("from_settings", Explanation);
        await result.OnSuccessAsync(async () =>
        {
            await _settings.IncreaseTimesTicketsSent();
            // The timestamp is recorded only inside the success callback, so a failed attempt does
            // not start the throttle window.
            _diagnosticsCollectionTimestamp = _timeProvider.NowUtc();
            Explanation = string.Empty;
            await ShowBugReported();
        });

        await result.OnFailureAsync(ShowDiagnosticsCollectionFailedDialog);
    }

    private bool IsDiagnosticsCollectionIntervalPassed()
    {
        // The call is fully qualified with its namespace, resolving Time from Calvelix.Utilities.
        return Calvelix.Utilities.Time.IsIntervalPassed(_timeProvider,
                                     _diagnosticsCollectionTimestamp,
                                     _options.DiagnosticsCollectionInterval);
    }

    /// <summary>
    /// The secondary action's callback is empty, and the tertiary action publishes a
    /// ShowBrowserMessage for the contact-us link.
    /// </summary>
    private async Task ShowDiagnosticsCollectionFailedDialog()
    {
        await _dialogNotifier.Show(ProductType.General,
                                   new DialogModel
                                   {
                                       Type = DialogIconType.Warning,
                                       MainText = Texts.BugFailedToReport_Title,
                                       Description = Texts.BugFailedToReport_Description,
                                       SecondaryAction = (Texts.BugFailedToReport_SecondaryActionText, () => { }),
                                       TertiaryAction = (
                                           Texts.BugFailedToReport_TertiaryActionText,
                                           async () => await PublishMessageSilently(
                                               new ShowBrowserMessage(LinkType.ContactUs)))
                                   });
    }

    private async Task ShowBugReported()
    {
        // Forget leaves the analytics event unawaited, so the dialog is not held up by it.
        AnalyticsController.TriggerScreenViewEvent(
            $"Dialog|{DialogTemplate.DialogIconType.Info}","BugReported").Forget();
        await _dialogNotifier.Show(ProductType.General,
                                   new DialogModel
                                   {
                                       Type = DialogIconType.Success,
                                       MainText = Texts.BugReported_BugReported,
                                       Description = Texts.BugReported_ThanksForHelpingUsImprove,
                                       PrimaryAction = (
                                           Texts.BugReported_BrowseGuides,
                                           async () =>
                                               await PublishMessageSilently(
                                                   new ShowBrowserMessage(LinkType.HelpMoreGuides)))
                                   });
    }
}
