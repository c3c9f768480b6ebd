/*
 * Holds three path strings: the application directory, the application data directory and the path
 * of the elevated-rights application. They are set once in the constructor and are read-only
 * afterwards.
 */
namespace Calvelix.Application;

public sealed class AppSettings
{
    public AppSettings(string appDirectory, string appDataDirectory, string elevatedRightsAppPath)
    {
        AppDirectory = appDirectory;
        AppDataDirectory = appDataDirectory;
        ElevatedRightsAppPath = elevatedRightsAppPath;
    }

    public string AppDirectory { get; }

    public string AppDataDirectory { get; }

    public string ElevatedRightsAppPath { get; }
}
