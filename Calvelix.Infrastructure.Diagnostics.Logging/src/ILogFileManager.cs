using BrivaRia.Models;

namespace Calvelix.Infrastructure.Diagnostics.Logging;

/// <summary>
/// Names the log files that a diagnostics report collects.
/// </summary>
public interface ILogFileManager
{
    List<FileSearchInfo> GetLogFileSearchInfos(string appDataPath, string tempFolder);
}
