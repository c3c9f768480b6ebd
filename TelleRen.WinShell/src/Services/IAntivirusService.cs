namespace TelleRen.WinShell.Services
{
    /// <summary>
    /// Interface for service controlling Calvelix Antivirus Service.
    /// </summary>
    public interface IAntivirusService
    {
        /// <summary>
        /// Checks is TelleRen.Service is running.
        /// </summary>
        /// <returns>True if service is running, otherwise false.</returns>
        bool IsRunning();
    }
}
