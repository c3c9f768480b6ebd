/*
 * Adapts a NotificationModel into read-only text properties and wrapped actions for the antivirus
 * pop-up, on top of the NotificationManager base that shows the balloon. The constructor splits
 * each (label, callback) tuple into a text property and a private delegate. The public Action
 * properties then run that delegate and close the pop-up, so every button click ends in
 * CloseAction.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Notifications.DesktopNotifications;
using Calvelix.Utilities;

namespace Calvelix.Notifications.AntivirusNotifications;

public class GenericAntivirusNotificationViewModel : NotificationManager
{
    private readonly Action _primaryAction;
    private readonly Action _secondaryAction;
    private readonly Action _tertiaryAction;
    private readonly Action _closeAction;

    public GenericAntivirusNotificationViewModel(
        NotificationModel notificationModel,
        ITaskbarIcon taskbarIcon,
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController) : base(taskbarIcon, eventAggregator, analyticsController)
    {
        NotificationType = notificationModel.Type;
        MainText = notificationModel.MainText;
        Description = notificationModel.Description;
        // Item1 is the button label and Item2 the callback. The callback may be null, as in the
        // close-only clean-scan pop-up.
        PrimaryActionText = notificationModel.PrimaryAction.Item1;
        _primaryAction = notificationModel.PrimaryAction.Item2;
        SecondaryActionText = notificationModel.SecondaryAction.Item1;
        _secondaryAction = notificationModel.SecondaryAction.Item2;
        TertiaryActionText = notificationModel.TertiaryAction.Item1;
        _tertiaryAction = notificationModel.TertiaryAction.Item2;
        _closeAction = notificationModel.CloseAction;
    }

    public AntivirusIconType NotificationType { get; }
    public string MainText { get; }
    public string Description { get; }
    public string PrimaryActionText { get; }
    public string SecondaryActionText { get; }
    public string TertiaryActionText { get; }
    
    /// <summary>
    /// Each getter builds a fresh lambda. A null callback is skipped, so the button still closes
    /// the pop-up.
    /// </summary>
    public Action PrimaryAction => () =>
    {
        _primaryAction?.Invoke();
        CloseAction();
    };

    public Action SecondaryAction => () =>
    {
        _secondaryAction?.Invoke();
        CloseAction();
    };

    public Action TertiaryAction => () =>
    {
        _tertiaryAction?.Invoke();
        CloseAction();
    };

    public Action CloseAction => () =>
    {
        _closeAction?.Invoke();
        // TryCloseAsync is started but not awaited, so CloseAction returns before the close
        // completes.
        TryCloseAsync().Forget();
    };

    public async Task Show()
    {
        await ShowCustomBalloon();
    }

    public async Task Show(TimeSpan closeInterval)
    {
        // The interval is passed in whole milliseconds: 1.5 seconds becomes 1500, and the int cast
        // drops fractions of a millisecond.
        await ShowCustomBalloon((int)closeInterval.TotalMilliseconds);
    }
}
