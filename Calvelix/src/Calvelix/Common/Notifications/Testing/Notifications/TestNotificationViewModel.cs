/*
 * Displays a custom notification whose content comes from a NotificationModel passed to the
 * constructor, while the base class receives the services and display options. The constructor
 * copies the texts, type and category, and wraps each action tuple so the notification closes
 * after its delegate runs. No analytics model is provided for the shown event.
 */
using Caliburn.Micro;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Utilities.Scheduling;

namespace Calvelix.Common.Notifications.Testing.Notifications;

public class TestNotificationViewModel : CustomNotificationViewModel
{

    public TestNotificationViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IScheduler scheduler,
        INotificationSettingsProvider notificationSettingsProvider,
        INotificationCategoryStatusUpdater notificationCategoryStatusUpdater,
        NotificationDisplayOptions options,
        NotificationModel notificationModel
    ) : base(eventAggregator, analyticsController, scheduler, notificationSettingsProvider, notificationCategoryStatusUpdater, options)
    {
        this.Description = notificationModel.Description;
        this.Type = notificationModel.Type;
        this.CategoryType = notificationModel.CategoryType;
        this.IsSuggestToTurnOffFeatureEnabled = notificationModel.IsSuggestToTurnOffFeatureEnabled;
        // Item2 runs synchronously before TryCloseAsync, so if it throws the notification stays
        // open. Item1 of the same tuple supplies the button text.
        this.PrimaryAction = async () =>
        {
            notificationModel.PrimaryAction.Item2();
            await this.TryCloseAsync();
        };
        this.PrimaryActionText = notificationModel.PrimaryAction.Item1;
        this.MainText = notificationModel.MainText;
        // Mirrors the primary wrapper: the secondary delegate runs first, and then the
        // notification closes.
        this.SecondaryAction = async () =>
        {
            notificationModel.SecondaryAction.Item2();
            await this.TryCloseAsync();
        };
        this.SecondaryActionText = notificationModel.SecondaryAction.Item1;
    }

    public override NotificationType Type { get; }

    public override NotificationCategoryType CategoryType { get; }

    public string MainText { get; }

    public string Description { get; }

    public override bool IsSuggestToTurnOffFeatureEnabled { get; }

    /// <summary>
    /// Returns null for every instance, so no analytics model is offered when this notification is
    /// shown.
    /// </summary>
    public override AnalyticsModel? ShownAnalyticsModel => null;

    /// <summary>
    /// Set by the constructor for every instance despite the nullable type.
    /// </summary>
    public Func<Task>? PrimaryAction { get; }

    public string PrimaryActionText { get; }

    public Func<Task>? SecondaryAction { get; }

    public string SecondaryActionText { get; }
}
