/*
 * Shows an error dialog for a web content blocker failure with two choices: send diagnostics
 * tagged with the error description, or open the guide in the browser. Both choices and the close
 * button end in TryCloseAsync. Only the help-center choice and close log a button click.
 */
using System;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Notifications.Dialogs.ViewModels;
using Calvelix.Domain.Settings;
using Calvelix.Utilities;
using Calvelix.Domain.Analytics;
using Caliburn.Micro;
using System.Threading.Tasks;
using Calvelix.Common.Analytics;

namespace Calvelix.Features.WebContentBlocker.ViewModels;

public class WebContentBlockerErrorDialogViewModel : DialogViewModel
{
    private const string DiagnosticsTag = "web_content_blocker_error";
    public Func<Task> PrimaryAction => SendDiagnostics;

    public Func<Task> SecondaryAction => GoToHelpCenter;

    public override Func<Task> CloseAction =>
        async () =>
        {
            AnalyticsController.TriggerButtonClickEvent(DiagnosticsTag, "cant_turn_on_close").Forget();
            await TryCloseAsync();
        };

    /// <summary>
    /// Kept from construction and passed unchanged to CollectDiagnostics together with the fixed
    /// tag.
    /// </summary>
    private readonly IDiagnosticsClient _diagnosticsClient;
    private readonly string _errorDescription;
    
    public WebContentBlockerErrorDialogViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IDiagnosticsClient diagnosticsClient,
        string errorDescription)
        : base(eventAggregator, analyticsController)
    {
        _diagnosticsClient = diagnosticsClient;
        _errorDescription = errorDescription;
    }

    protected override bool EqualsDialog(object obj)
    {
        return typeof(WebContentBlockerErrorDialogViewModel) == obj.GetType();
    }

    protected override int GetDialogHashCode()
    {
        return typeof(WebContentBlockerErrorDialogViewModel).GetHashCode();
    }

    /// <summary>
    /// Logs the screen view and returns an already completed task; nothing here is awaited.
    /// </summary>
    internal override Task ActivateAsync()
    {
        AnalyticsController.TriggerScreenViewEvent(DiagnosticsTag, "cant_turn_on").Forget();
        return Task.CompletedTask;
    }

    private async Task SendDiagnostics()
    {
        // The diagnostics task is not awaited, so the dialog closes without waiting for collection
        // to finish.
        _diagnosticsClient.CollectDiagnostics(DiagnosticsTag, _errorDescription).Forget();
        await TryCloseAsync();
    }

    private async Task GoToHelpCenter()
    {
        AnalyticsController.TriggerButtonClickEvent(DiagnosticsTag, "cant_turn_on_go_to_help_center").Forget();

        // The guide link is published on the UI thread and awaited before the dialog closes.
        await EventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(LinkType.WebContentBlockerGuide, false, false));
        await TryCloseAsync();
    }
}
