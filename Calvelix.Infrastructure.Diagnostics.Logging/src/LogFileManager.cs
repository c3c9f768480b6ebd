using BrivaRia.Models;

namespace Calvelix.Infrastructure.Diagnostics.Logging;

/// <summary>
/// The app's, installer's and service's log files under the given application data and temp
/// folders (and the installer's common application data folder), each with the number of newest
/// files that a report takes.
/// </summary>
public class LogFileManager : ILogFileManager
{
    public List<FileSearchInfo> GetLogFileSearchInfos(string appDataPath, string tempFolder)
    {
        var installerPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Mozilla/Firefox");

        return
        [
            new FileSearchInfo(appDataPath, "Calvelix.UI.Win*.json", 5),
            new FileSearchInfo(appDataPath, "Calvelix.UI.Win*.log", 5),
            new FileSearchInfo(appDataPath, "nlog.log", 1),
            new FileSearchInfo(installerPath, "crash_report*.log", 5),
            new FileSearchInfo(installerPath, "crash_report*.error", 5),
            new FileSearchInfo(installerPath, "crash_report*.json", 1),
            new FileSearchInfo(installerPath, "installer.log", 4),
            new FileSearchInfo(installerPath, "uninstaller.log", 4),
            new FileSearchInfo(installerPath, "installer*.txt", 4),
            new FileSearchInfo(tempFolder, "Calvelix.Elam*.log", 6),
            new FileSearchInfo(tempFolder, "Calvelix.Elam.exe*.log", 1),
            new FileSearchInfo(tempFolder, "Calvelix.Service*.log", 1)
        ];
    }
}
