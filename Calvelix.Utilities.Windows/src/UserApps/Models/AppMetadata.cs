/*
 * Immutable result of reading a package manifest: the display name plus executable and logo paths,
 * either of which may be null.
 */
namespace Calvelix.Utilities.Windows.UserApps.Models;

public class AppMetadata
{
    public AppMetadata(string appName, string? executableFullPath, string? logoFullPath)
    {
        AppName = appName;
        ExecutableFullPath = executableFullPath;
        LogoFullPath = logoFullPath;
    }

    public string AppName { get; }

    public string? ExecutableFullPath { get; }

    public string? LogoFullPath { get; }
}
