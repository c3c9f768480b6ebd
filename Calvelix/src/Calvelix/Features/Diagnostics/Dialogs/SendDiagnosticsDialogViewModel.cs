/*
 * Backs a dialog that offers to send diagnostics. Opening it records a screen-view analytics
 * event. Its SendDiagnostics action records a button click, starts collection with the model's tag
 * and description, and closes the dialog, without awaiting any of these calls.
 */
using Caliburn.Micro;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Dialogs;
using Calvelix.Features.Diagnostics.Models;
using Calvelix.Utilities;
using GenericDialog = Calvelix.Dialogs.GenericDialog;

namespace Calvelix.Features.Diagnostics.Dialogs;

public class SendDiagnosticsDialogViewModel : DialogViewModel
{
    private readonly IDiagnosticsClient _diagnosticsClient;
    private readonly SendDiagnosticsDialogModel _model;

    /// <summary>
    /// Shared by the screen-view and button-click events; with default enum formatting it reads
    /// "Dialog|Info".
    /// </summary>
    private static readonly String _analyticsAction = $"Dialog|{DialogIconType.Info}";
    private static readonly String _analyticsLabel = "SendDiagnostics";

    public SendDiagnosticsDialogViewModel(
        IEventAggregator eventAggregator, 
        IAnalyticsController analyticsController, 
        IDiagnosticsClient diagnosticsClient, 
        SendDiagnosticsDialogModel model) 
        : base(eventAggregator, analyticsController)
    {
        _diagnosticsClient = diagnosticsClient;
        _model = model;
    }

    /// <summary>
    /// Collection is started but not awaited, so the dialog closes at once and never sees the
    /// collection result.
    /// </summary>
    public Func<Task> SendDiagnostics => async () =>
    {
        SendActionAnalytics(GenericDialog.ActionType.Primary);

        _diagnosticsClient.CollectDiagnostics(_model.Tag, _model.Description).Forget();
        await TryCloseAsync();
    };

    public Int32 CurrentStep => _model.CurrentStep;

    public Int32 TotalSteps => _model.TotalSteps;

    /// <summary>
    /// Equality ignores the model: any two instances of this type compare equal, and the hash code
    /// below matches for all of them, keeping the two consistent.
    /// </summary>
    protected override Boolean EqualsDialog(Object obj) => typeof(SendDiagnosticsDialogViewModel) == obj.GetType();

    protected override Int32 GetDialogHashCode() => typeof(SendDiagnosticsDialogViewModel).GetHashCode();

    internal override Task ActivateAsync()
    {
        AnalyticsController.TriggerScreenViewEvent(_analyticsAction, _analyticsLabel).Forget();

        return Task.CompletedTask;
    }

    private void SendActionAnalytics(GenericDialog.ActionType action)
    {
        // For the primary button, the label becomes "SendDiagnostics#Primary".
        AnalyticsController.TriggerButtonClickEvent(_analyticsAction, $"{_analyticsLabel}#{action}").Forget();
    }
}
