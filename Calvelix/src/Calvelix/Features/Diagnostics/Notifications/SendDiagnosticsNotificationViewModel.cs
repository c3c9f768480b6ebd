/*
 * Backs a critical, action-type custom notification that offers to send diagnostics. Its
 * SendDiagnostics action starts collection with the tag and description from the injected model,
 * then closes the notification. Unlike the dialog view model, this class records no screen-view or
 * button-click analytics itself, and it supplies no analytics model for when it is shown.
 */
using Caliburn.Micro;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Domain.Settings;
using Calvelix.Features.Diagnostics.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;

namespace Calvelix.Features.Diagnostics.Notifications;

public class SendDiagnosticsNotificationViewModel : CustomNotificationViewModel
{
    private readonly IDiagnosticsClient _diagnosticsClient;
    private readonly SendDiagnosticsNotificationModel _model;

    public SendDiagnosticsNotificationViewModel(
        IEventAggregator eventAggregator, 
        IAnalyticsController analyticsController, 
        IScheduler scheduler, 
        IDiagnosticsClient diagnosticsClient,
        INotificationSettingsProvider notificationSettingsProvider,
        INotificationCategoryStatusUpdater notificationCategoryStatusUpdater, 
        NotificationDisplayOptions options, 
        SendDiagnosticsNotificationModel model)
        : base(eventAggregator, analyticsController, scheduler, notificationSettingsProvider, notificationCategoryStatusUpdater, options)
    {
        _diagnosticsClient = diagnosticsClient;
        _model = model;
    }

    /// <summary>
    /// Marks this as a notification that carries an action, the SendDiagnostics delegate below,
    /// rather than a purely informational one.
    /// </summary>
    public override NotificationType Type => NotificationType.Action;

    public override NotificationCategoryType CategoryType => NotificationCategoryType.Critical;

    public override AnalyticsModel? ShownAnalyticsModel => null;

    /// <summary>
    /// Fixed to false for this notification, regardless of the injected settings provider.
    /// </summary>
    public override Boolean IsSuggestToTurnOffFeatureEnabled => false;

    public Func<Task> SendDiagnostics => async () =>
    {
        // Collection is not awaited, so the notification closes right away; any result or error
        // from collecting is not observed here.
        _diagnosticsClient.CollectDiagnostics(_model.Tag, _model.Description).Forget();
        await TryCloseAsync();
    };
}
