using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Notifiers;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;

namespace Calvelix.Tests;

/// <summary>
/// The custom notifier the app registers, as far as the handlers see it: it records what they show.
/// </summary>
public class RecordingNotifier : ICustomNotificationNotifier
{
    public List<NotificationModel> Models { get; } = new();

    public List<(Type Notification, object[] Parameters)> Notifications { get; } = new();

    public Task Show(NotificationModel model)
    {
        Models.Add(model);
        return Task.CompletedTask;
    }

    public Task Show<TNotification>(params object[] parameters) where TNotification : CustomNotificationViewModel
    {
        Notifications.Add((typeof(TNotification), parameters));
        return Task.CompletedTask;
    }

    public Task Show<TNotification>(TNotification notification) where TNotification : CustomNotificationViewModel =>
        throw new NotSupportedException();
}
