namespace Calvelix.ToastNotifications
{
    /// <summary>
    ///     Provides a shortcut for toast notification management.
    /// </summary>
    public interface IToastNotificationService
    {
        /// <summary>
        ///     Shows a toast notification in the Antivirus window.
        /// </summary>
        /// <typeparam name="T">Specific toast notification to show.</typeparam>
        Task ShowInAntivirus<T>() where T : ToastNotification;

        /// <summary>
        ///     Shows a toast notification in the Antivirus window.
        /// </summary>
        /// <typeparam name="T">Specific toast notification to show.</typeparam>
        /// <typeparam name="TParam">Parameter type to use within a toast notification.</typeparam>
        /// <param name="param">Parameter to use within a toast notification.</param>
        Task ShowInAntivirus<T, TParam>(TParam param) where T : ToastNotification;

        /// <summary>
        ///     Shows a toast notification in active window.
        /// </summary>
        /// <typeparam name="T">Specific toast notification to show.</typeparam>
        Task ShowInActive<T>() where T : ToastNotification;

        /// <summary>
        ///     Shows a toast notification in active window.
        /// </summary>
        /// <typeparam name="T">Specific toast notification to show.</typeparam>
        /// <typeparam name="TParam">Parameter type to use within a toast notification.</typeparam>
        /// <param name="param">Parameter to use within a toast notification.</param>
        Task ShowInActive<T, TParam>(TParam param) where T : ToastNotification;

        /// <summary>
        ///     Shows a toast notification in the Alternative ID window.
        /// </summary>
        /// <typeparam name="T">Specific toast notification to show.</typeparam>
        /// <typeparam name="TParam">Parameter type to use within a toast notification.</typeparam>
        /// <param name="param">Parameter to use within a toast notification.</param>
        Task ShowInAlternativeId<T, TParam>(TParam param) where T : ToastNotification;

        /// <summary>
        ///     Shows a toast notification in the VPN window.
        /// </summary>
        /// <typeparam name="T">Specific toast notification to show.</typeparam>
        /// <typeparam name="TParam">Parameter type to use within a toast notification.</typeparam>
        /// <param name="param">Parameter to use within a toast notification.</param>
        Task ShowInVpn<T, TParam>(TParam param) where T : ToastNotification;

        /// <summary>
        ///     Shows a toast notification in the Settings window.
        /// </summary>
        /// <typeparam name="T">Specific toast notification to show.</typeparam>
        /// <typeparam name="TParam">Parameter type to use within a toast notification.</typeparam>
        /// <param name="param">Parameter to use within a toast notification.</param>
        Task ShowInSettings<T, TParam>(TParam param) where T : ToastNotification;
    }
}
