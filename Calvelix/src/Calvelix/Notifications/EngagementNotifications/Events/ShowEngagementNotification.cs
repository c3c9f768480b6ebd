/*
 * Event asking to show the notification of the given view-model type for a set time.
 */
using System;

namespace Calvelix.Notifications.EngagementNotifications.Events
{
    public record ShowEngagementNotification
    {
        public required Type NotificationType { get; init; }
        public required TimeSpan DisplayDuration { get; init; }
    }
}
