using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Languages;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;

namespace Calvelix.Common.Notifications.CustomNotifications.ViewModels;

/// <summary>
/// The base of the tray pop-up notifications. A notification that needs no action closes by
/// itself after the configured interval; closing it with its close button counts as a dismissal,
/// and a category dismissed often enough offers to turn its notifications off. The notification
/// manager hides the pop-up when CloseRequested is raised.
/// </summary>
public abstract class CustomNotificationViewModel : Screen
{
    private readonly IScheduler _scheduler;
    private readonly INotificationSettingsProvider _notificationSettingsProvider;
    private readonly INotificationCategoryStatusUpdater _notificationCategoryStatusUpdater;
    private readonly NotificationDisplayOptions _options;
    private readonly Translator _translator;
    private bool _isSuggestToTurnOffVisible;
    private bool _isCloseRequested;

    protected CustomNotificationViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IScheduler scheduler,
        INotificationSettingsProvider notificationSettingsProvider,
        INotificationCategoryStatusUpdater notificationCategoryStatusUpdater,
        NotificationDisplayOptions options)
    {
        EventAggregator = eventAggregator;
        AnalyticsController = analyticsController;
        _scheduler = scheduler;
        _notificationSettingsProvider = notificationSettingsProvider;
        _notificationCategoryStatusUpdater = notificationCategoryStatusUpdater;
        _options = options;
        _translator = new Translator(eventAggregator);
    }

    public event EventHandler<NotificationCloseDetails> CloseRequested;

    public abstract NotificationType Type { get; }

    public abstract NotificationCategoryType CategoryType { get; }

    public abstract AnalyticsModel? ShownAnalyticsModel { get; }

    public abstract bool IsSuggestToTurnOffFeatureEnabled { get; }

    /// <summary>
    /// What the close button does: dismiss the notification.
    /// </summary>
    public virtual Func<Task> CloseAction => TryDismiss;

    public bool IsSuggestToTurnOffVisible
    {
        get => _isSuggestToTurnOffVisible;
        private set => Set(ref _isSuggestToTurnOffVisible, value);
    }

    protected IEventAggregator EventAggregator { get; }

    protected IAnalyticsController AnalyticsController { get; }

    protected IScheduler Scheduler => _scheduler;

    protected ITranslation GetTranslation(string translationKey, params object[] args) =>
        _translator.GetTranslation(translationKey, args);

    /// <summary>
    /// Turns this category's notifications off and closes the notification.
    /// </summary>
    public async Task TurnOffNotifications()
    {
        await _notificationCategoryStatusUpdater.UpdateAndResetTimesClosed(CategoryType, false);
        await TryCloseAsync();
    }

    /// <summary>
    /// Closed by the user: counted as a dismissal of its category.
    /// </summary>
    public Task TryDismiss() => Close(isDismissed: true);

    public override Task TryCloseAsync(bool? dialogResult = null) => Close(isDismissed: false);

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);

        IsSuggestToTurnOffVisible = IsSuggestToTurnOffFeatureEnabled
                                    && await _notificationSettingsProvider.ShouldSuggestToTurnOff(CategoryType);

        if (ShownAnalyticsModel is { } shown)
        {
            AnalyticsController.TriggerEvent("Notification", CategoryType.ToString(), shown.Label, shown.Value).Forget();
        }

        var autoCloseInterval = Type switch
        {
            NotificationType.UnnecessaryAction => _options.UnnecessaryActionNotificationAutoCloseInterval,
            NotificationType.Feedback => _options.FeedbackNotificationAutoCloseInterval,
            _ => TimeSpan.Zero
        };

        if (autoCloseInterval > TimeSpan.Zero)
        {
            _scheduler.ExecuteAfter(autoCloseInterval, () => TryCloseAsync());
        }
    }

    private async Task Close(bool isDismissed)
    {
        // Only the first close counts, so a dismissal is not followed by an automatic close.
        if (_isCloseRequested)
        {
            return;
        }

        _isCloseRequested = true;
        CloseRequested?.Invoke(this, new NotificationCloseDetails { IsDismissed = isDismissed });
        await ((IDeactivate)this).DeactivateAsync(true, CancellationToken.None);
    }
}
