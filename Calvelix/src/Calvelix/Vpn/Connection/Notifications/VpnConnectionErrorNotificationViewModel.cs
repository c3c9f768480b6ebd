/*
 * Critical action notification shown after a VPN connection error. It offers two actions:
 * reconnect, or send diagnostics. It handles VpnStateChanged messages and closes itself once the
 * VPN reports Disconnected. Both actions close the notification before starting their follow-up.
 * Reconnect connects to the recent location using an intent derived from the stored error code.
 * The diagnostics action opens a dialog whose description embeds the stored error text.
 */
using Caliburn.Micro;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Notifiers;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters;
using Calvelix.Domain.Application;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Features.Diagnostics.Models;
using Calvelix.Features.Diagnostics.Notifications;
using Calvelix.Utilities.Scheduling;
using Calvelix.Vpn.Connection.Mappers;

namespace Calvelix.Vpn.Connection.Notifications;

public class VpnConnectionErrorNotificationViewModel :
    CustomNotificationViewModel,
    IHandle<VpnStateChanged>
{
    private readonly ICustomNotificationNotifier _dialogNotifier;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    /// <summary>
    /// The error text is used only in the diagnostics description, and the code is used only to
    /// pick the reconnect intent.
    /// </summary>
    private readonly string _error;
    private readonly int _errorCode;

    public VpnConnectionErrorNotificationViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IScheduler scheduler,
        ICustomNotificationNotifier dialogNotifier,
        IVpnConnectionManager vpnConnectionManager,
        INotificationSettingsProvider notificationSettingsProvider,
        INotificationCategoryStatusUpdater notificationCategoryStatusUpdater,
        NotificationDisplayOptions options,
        string error,
        int errorCode
    )
        : base(
            eventAggregator,
            analyticsController,
            scheduler,
            notificationSettingsProvider,
            notificationCategoryStatusUpdater,
            options
        )
    {
        _dialogNotifier = dialogNotifier;
        _vpnConnectionManager = vpnConnectionManager;
        _error = error;
        _errorCode = errorCode;
    }

    public override NotificationType Type => NotificationType.Action;

    public override NotificationCategoryType CategoryType => NotificationCategoryType.Critical;

    public override AnalyticsModel? ShownAnalyticsModel => null;

    public override bool IsSuggestToTurnOffFeatureEnabled => false;

    /// <summary>
    /// The actions are exposed as Func&lt;Task&gt; values so the view can place them in a button's
    /// Tag and await them on click.
    /// </summary>
    public Func<Task> PrimaryAction => Reconnect;

    public Func<Task> TertiaryAction => ShowSendDiagnosticsDialog;

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // Other states, such as a new connection attempt, leave the notice open.
        if (message.State == VpnState.Disconnected)
        {
            await TryCloseAsync();
        }
    }

    private async Task ShowSendDiagnosticsDialog()
    {
        // Awaiting the close before Show means this notice is already dismissed when the
        // diagnostics dialog is requested.
        await TryCloseAsync();
        await _dialogNotifier.Show<SendDiagnosticsNotificationViewModel>(
            new SendDiagnosticsNotificationModel
            {
                Description = $"VpnConnectionError#{_error}",
                Tag = "unable_to_connect"
            }
        );
    }

    private async Task Reconnect()
    {
        await TryCloseAsync();

        // The mapper turns the stored code into the change intent. The reason passed is always
        // Regular, whatever the code.
        var connectionChangeIntent = ConnectionChangeIntentMapper.ToChangeIntentOnError(_errorCode);

        await _vpnConnectionManager.ConnectToRecentLocation(
            connectionChangeIntent,
            ConnectionReason.Regular
        );
    }
}
