using System.Threading.Tasks;

namespace Calvelix.Vpn.ServiceRestart.Notifiers
{
    /// <summary>
    ///     Manages service restart notifications.
    /// </summary>
    public interface IServiceRestartNotifier
    {
        /// <summary>
        ///     Shows a dialog that will allow user to restart the app if it's inactive or return later.
        /// </summary>
        Task ShowServiceRestartDialog(string mainText, string description);

        /// <summary>
        ///     Closes the restart dialog if shown.
        /// </summary>
        Task CloseServiceRestartDialog();
    }
}
