/*
 * Shutdown causes: application update, diagnostics, or the tray pop-up.
 */
namespace Calvelix.Common.Shutdown.Models
{
    public enum ShutdownReason
    {
        ApplicationUpdate,
        Diagnostics,
        TrayPopUp,
    }
}
