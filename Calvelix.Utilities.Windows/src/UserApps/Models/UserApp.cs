/*
 * Immutable entry for one listed app: its display name, app path and icon path, where the icon
 * path may equal the app path.
 */
namespace Calvelix.Utilities.Windows.UserApps.Models;

public class UserApp
{
    public UserApp(string name, string appPath, string iconPath)
    {
        Name = name;
        AppPath = appPath;
        IconPath = iconPath;
    }

    public string Name { get; }

    public string AppPath { get; }

    public string IconPath { get; }
}
