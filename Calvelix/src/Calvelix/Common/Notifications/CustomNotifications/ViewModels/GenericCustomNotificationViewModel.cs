using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Utilities.Scheduling;

namespace Calvelix.Common.Notifications.CustomNotifications.ViewModels;

/// <summary>
/// A notification built from a NotificationModel: texts and up to three actions. An action runs
/// its callback and then closes the notification; the close button runs the model's close action
/// and dismisses it.
/// </summary>
public class GenericCustomNotificationViewModel : CustomNotificationViewModel
{
    private readonly NotificationModel _model;

    public GenericCustomNotificationViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IScheduler scheduler,
        INotificationSettingsProvider notificationSettingsProvider,
        INotificationCategoryStatusUpdater notificationCategoryStatusUpdater,
        NotificationDisplayOptions options,
        NotificationModel model)
        : base(eventAggregator, analyticsController, scheduler, notificationSettingsProvider, notificationCategoryStatusUpdater, options)
    {
        _model = model;
    }

    public override NotificationType Type => _model.Type;

    public override NotificationCategoryType CategoryType => _model.CategoryType;

    public override AnalyticsModel? ShownAnalyticsModel => _model.ShownAnalyticsModel;

    public override bool IsSuggestToTurnOffFeatureEnabled => _model.IsSuggestToTurnOffFeatureEnabled;

    public string MainText => _model.MainText;

    public string Description => _model.Description;

    public object? NotificationContext => _model.NotificationContext;

    public string? PrimaryActionText => _model.PrimaryAction.Text;

    public string? SecondaryActionText => _model.SecondaryAction.Text;

    public string? TertiaryActionText => _model.TertiaryAction.Text;

    /// <summary>
    /// The model's close action runs first. If it throws, the notification is not dismissed and
    /// stays open.
    /// </summary>
    public override Func<Task> CloseAction => async () =>
    {
        _model.CloseAction?.Invoke();
        await TryDismiss();
    };

    public Task PrimaryAction() => Run(_model.PrimaryAction.ClickAction);

    public Task SecondaryAction() => Run(_model.SecondaryAction.ClickAction);

    public Task TertiaryAction() => Run(_model.TertiaryAction.ClickAction);

    /// <summary>
    /// ActivateAction runs after the base activation, so the auto-close timer is already running
    /// while it is awaited.
    /// </summary>
    protected override async Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);

        if (_model.ActivateAction != null)
        {
            await _model.ActivateAction();
        }
    }

    /// <summary>
    /// The action runs before the close. The close is not a dismissal, so choosing an action never
    /// counts toward the turn-off offer. If the action throws, the notification stays open.
    /// </summary>
    private async Task Run(Action? action)
    {
        action?.Invoke();
        await TryCloseAsync();
    }
}
