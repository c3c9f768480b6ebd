/*
 * Declares one notification raised when a scan is about to start.
 */
namespace TelleRen.WinShell.Services
{
    public interface INotifier
    {
        void NotifyScanStarting();
    }
}
