using System.Threading.Tasks;

namespace Calvelix.ToastNotifications
{
    /// <summary>
    ///     Provides Copy operations for particular sidebar tabs.
    /// </summary>
    public interface ICopyToastNotificationService
    {
        /// <summary>
        ///     Shows a Copied toast notification in the Antivirus window.
        /// </summary>
        Task ShowInAntivirus();

        /// <summary>
        ///     Shows a Copied toast notification in the Alternative ID window.
        /// </summary>
        Task ShowInAlternativeId();

        /// <summary>
        ///     Shows a Copied toast notification in the Vpn window.
        /// </summary>
        Task ShowInVpn();

        /// <summary>
        ///     Shows a Copied toast notification in the Settings window.
        /// </summary>
        Task ShowInSettings();

        /// <summary>
        ///     Shows a Copied toast notification in the active window.
        /// </summary>
        Task ShowInActive();
    }
}
