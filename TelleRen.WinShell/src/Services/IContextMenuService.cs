using System.Windows.Forms;

namespace TelleRen.WinShell.Services
{
    /// <summary>
    /// Interface for service handling operations with important context menu.
    /// </summary>
    public interface IContextMenuService
    {
        /// <summary>
        /// Checks if context menu can be shown.
        /// </summary>
        /// <returns>True if can be shown, false otherwise.</returns>
        bool CanShowCalvelixMenu();

        /// <summary>
        /// Creates context menu.
        /// </summary>
        /// <returns>Created context menu.</returns>
        ContextMenuStrip CreateCalvelixMenuStrip();
    }
}
