namespace Calvelix.ToastNotifications
{
    /// <summary>
    ///     Provides a shortcut for a feature specific toast notifications.
    /// </summary>
    public interface IFeatureToastNotificationService
    {
        /// <summary>
        ///     Shows relevant toast notification in the Antivirus window.
        /// </summary>
        /// <typeparam name="T">Specific toast notification to show.</typeparam>
        /// <param name="feature">Feature name to form key from.</param>
        Task ShowAntivirusFeatureFeedbackIfNeeded<T>(string feature) where T : ToastNotification;
    }
}
