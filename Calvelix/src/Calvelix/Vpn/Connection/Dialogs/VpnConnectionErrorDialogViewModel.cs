/*
 * Dialog view model shown after a VPN connection error. It offers Reconnect and Send Diagnostics
 * actions, and it closes itself when the VPN reports a disconnected state. Reconnect maps the
 * stored error code to a connection change intent. It closes the dialog and then reconnects to the
 * most recent location as a reconnect after a drop. Send Diagnostics closes this dialog and opens
 * the diagnostics dialog as the next step of a two-step flow. It passes along the error text and a
 * fixed tag. Analytics events are fired without awaiting, both when the dialog activates and when
 * an action is clicked.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Resources;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Notifications.Dialogs.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Dialogs;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Features.Diagnostics.Dialogs;
using Calvelix.Features.Diagnostics.Models;
using Calvelix.Utilities;
using Calvelix.Vpn.Connection.Mappers;
using GenericDialog = Calvelix.Dialogs.GenericDialog;

namespace Calvelix.Vpn.Connection.Dialogs;

public class VpnConnectionErrorDialogViewModel :
    DialogViewModel,
    IHandle<VpnStateChanged>
{
    /// <summary>
    /// Interpolating the enum yields "Dialog|Warning", which is shared by the screen-view event and
    /// every button-click event.
    /// </summary>
    private static readonly string _analyticsAction = $"Dialog|{DialogIconType.Warning}";
    private static readonly string _analyticsLabel = "VpnConnectionError";

    private readonly IDialogNotifier _dialogNotifier;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly string _error;
    private readonly int _errorCode;

    public VpnConnectionErrorDialogViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IDialogNotifier dialogNotifier, IVpnConnectionManager vpnConnectionManager, string error, int errorCode)
        : base(eventAggregator, analyticsController)
    {
        _dialogNotifier = dialogNotifier;
        _vpnConnectionManager = vpnConnectionManager;
        _error = error;
        _errorCode = errorCode;
    }

    public Func<Task> PrimaryAction => Reconnect;
    public Func<Task> TertiaryAction => ShowSendDiagnosticsDialog;
    /// <summary>
    /// This dialog counts as step 1 of 2, and the diagnostics dialog is given step CurrentStep + 1
    /// = 2.
    /// </summary>
    public int CurrentStep => 1;
    public int TotalSteps => 2;

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // States other than Disconnected leave the dialog open.
        if (message.State is VpnState.Disconnected)
        {
            await TryCloseAsync();
        }
    }

    /// <summary>
    /// Compares only the runtime type, so any two instances count as the same dialog whatever their
    /// error text or code.
    /// </summary>
    protected override bool EqualsDialog(object obj) => typeof(VpnConnectionErrorDialogViewModel) == obj.GetType();

    /// <summary>
    /// Matches EqualsDialog: every instance hashes the same, as equal dialogs must.
    /// </summary>
    protected override int GetDialogHashCode() => typeof(VpnConnectionErrorDialogViewModel).GetHashCode();

    internal override Task ActivateAsync()
    {
        AnalyticsController.TriggerScreenViewEvent(_analyticsAction, _analyticsLabel).Forget();
        return Task.CompletedTask;
    }

    private async Task Reconnect()
    {
        SendActionAnalytics(GenericDialog.ActionType.Primary);
        // The intent is computed from the stored code before closing, and closing comes before the
        // reconnect call, so the dialog is gone while the connection attempt runs.
        var changeIntent = ConnectionChangeIntentMapper.ToChangeIntentOnError(_errorCode);
        await TryCloseAsync();
        await _vpnConnectionManager.ConnectToRecentLocation(changeIntent, ConnectionReason.ReconnectAfterDrop);
    }
    
    private async Task ShowSendDiagnosticsDialog()
    {
        SendActionAnalytics(GenericDialog.ActionType.Tertiary);

        await TryCloseAsync();
        // For an error text "timeout", Description becomes "VpnConnectionError#timeout".
        var dialogModel = new SendDiagnosticsDialogModel
        {
            Description = $"{_analyticsLabel}#{_error}",
            Tag = "unable_to_connect",
            CurrentStep = CurrentStep + 1,
            TotalSteps = TotalSteps
        };
        await _dialogNotifier.Show<SendDiagnosticsDialogViewModel>(ProductType.General, dialogModel);
    }

    private void SendActionAnalytics(GenericDialog.ActionType action)
    {
        // Label takes the form "VpnConnectionError#Primary". It is sent fire-and-forget.
        AnalyticsController.TriggerButtonClickEvent(_analyticsAction, $"{_analyticsLabel}#{action}").Forget();
    }
}
