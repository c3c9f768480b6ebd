namespace Calvelix.Notifications.HomeNotifications.Types
{
    /// <summary>
    ///     Notification severity.
    /// </summary>
    public enum NotificationSeverity
    {
        /// <summary>
        ///     Notification has warning severity.
        /// </summary>
        Warning,

        /// <summary>
        ///     Notification has information severity.
        /// </summary>
        Information,
    Home
}
}
