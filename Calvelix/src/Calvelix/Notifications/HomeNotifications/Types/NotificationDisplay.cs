namespace Calvelix.Notifications.HomeNotifications.Types
{
    /// <summary>
    ///     Notification duration.
    /// </summary>
    public enum NotificationDisplay
    {
        /// <summary>
        ///     Notification that is visible until the network conditions are restored.
        /// </summary>
        Static,

        /// <summary>
        ///     A 10-second notification.
        /// </summary>
        Timeout
    }
}
