/*
 * Supplies the dark-mode flag and culture used for notifications.
 */
using System.Globalization;

namespace TelleRen.ContextMenu.Commands.Services;

public interface ISettingsRepository
{
    bool GetIsDarkMode();
    CultureInfo GetCulture();
}
