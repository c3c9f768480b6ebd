using System.IO;

namespace Calvelix.Utilities;

/// <summary>
/// Folders the app keeps its own data in. Internal to this assembly: the shared Calvelix.Utilities
/// library has no such class yet.
/// </summary>
internal static class SpecialPaths
{
    /// <summary>
    /// %LocalAppData%\Calvelix; empty when the system has no local application data folder.
    /// </summary>
    public static string GetCalvelixLocalAppDataPath()
    {
        var localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        return string.IsNullOrEmpty(localAppData) ? string.Empty : Path.Combine(localAppData, "Calvelix");
    }
}
