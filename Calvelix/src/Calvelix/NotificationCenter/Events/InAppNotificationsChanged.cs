/*
 * Event carrying a new notification list; InAppNotificationsObserver replaces its cache with it,
 * sorted newest first.
 */
using System.Collections.Generic;
using Calvelix.Domain.NotificationCenter.Models;

namespace Calvelix.NotificationCenter.Events;

public class InAppNotificationsChanged
{
    public InAppNotificationsChanged(List<InAppNotification> notifications)
    {
        Notifications = notifications;
    }

    public List<InAppNotification> Notifications { get; }
}
