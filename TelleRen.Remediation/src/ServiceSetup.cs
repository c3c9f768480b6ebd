/*
 * Finds the controller process and its executable, and sets up file logging for the remediation
 * tool.
 */
using System;
using System.Diagnostics;
using System.IO;

internal static class ServiceSetup
{
    internal static bool IsServiceRunning() => Process.GetProcessesByName(".wscgui").Length != 0;

    /// <summary>
    /// Looks under the 32-bit Program Files folder, in a folder with the same name as the process
    /// that IsServiceRunning checks.
    /// </summary>
    internal static string GetServicePath() =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), ".wscgui",
            "WscController.exe");

    internal static void ConfigureLogging()
    {
        var config = new NLog.Config.LoggingConfiguration();
        var fileTarget = new NLog.Targets.FileTarget
        {
            FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "CompanyName/ProductName/log.log"),
            Layout = "[${longdate}][${threadid}] ${message}",
            // 1 MB
            ArchiveAboveSize = 1024 * 1024,
            ArchiveNumbering = NLog.Targets.ArchiveNumberingMode.DateAndSequence,
            MaxArchiveFiles = 100
        };
        // Captures every logger at Trace and above. Assigning Configuration replaces any existing
        // NLog setup. The file rolls over above 1 MB and keeps at most 100 archives.
        config.LoggingRules.Add(new NLog.Config.LoggingRule("*", NLog.LogLevel.Trace, fileTarget));
        NLog.LogManager.Configuration = config;
    }
}
