namespace TelleRen.WinShell.Services
{
    /// <summary>
    /// Interface for operations with application launch.
    /// </summary>
    public interface IAppLauncher
    {
        /// <summary>
        /// Tries launch app if not running.
        /// </summary>
        void TryLaunchAppIfNotRunning();
    }
}
