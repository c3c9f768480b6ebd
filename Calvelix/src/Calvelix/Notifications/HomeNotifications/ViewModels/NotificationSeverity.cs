namespace Calvelix.Notifications.HomeNotifications.ViewModels
{
    /// <summary>
    /// Two levels a home notification can take: warning or information.
    /// </summary>
    public enum NotificationSeverity
    {
        Warning,
        Information
    }
}
