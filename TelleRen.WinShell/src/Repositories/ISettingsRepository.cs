using System.Globalization;

namespace TelleRen.WinShell.Repositories
{
    /// <summary>
    /// Interface for operation with settings data.
    /// </summary>
    public interface ISettingsRepository
    {
        /// <summary>
        /// Check is dark mode enabled.
        /// </summary>
        /// <returns>True if enabled, otherwise false.</returns>
        bool GetIsDarkMode();

        /// <summary>
        /// Gets cached culture.
        /// </summary>
        /// <returns>Cached culture or default.</returns>
        CultureInfo GetCulture();
    }
}
