using System.IO.Compression;
using BrivaRia.Managers.Diagnostics;
using BrivaRia.Managers.Diagnostics.Logs;
using BrivaRia.Managers.Upload;
using BrivaRia.Models;
using Xunit;

namespace BrivaRia.Managers.Tests;

/// <summary>
/// The diagnostics archive: the newest logs the caller asks for, the collected texts and the
/// custom files that hold something.
/// </summary>
public sealed class DiagnosticsArchiveTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own temporary folder, and Dispose deletes it.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("brivaria-").FullName;

    [Fact]
    public async Task Archive_HoldsTheNewestRequestedLogs_TheTexts_AndValidCustomFiles()
    {
        var logs = Path.Combine(_folder, "logs");
        Directory.CreateDirectory(logs);
        // The write times are set explicitly so the newest-first order never depends on how fast
        // the files were written. other.txt is the newest file but does not match *.log.
        WriteLog(logs, "old.log", hoursAgo: 3);
        WriteLog(logs, "newer.log", hoursAgo: 2);
        WriteLog(logs, "newest.log", hoursAgo: 1);
        WriteLog(logs, "other.txt", hoursAgo: 0);

        // The expected entries keep only the two newest .log files. old.log is the one left out,
        // and other.txt never matches the pattern.
        var logFiles = new LogsManager(new DirectoryLogsProvider(), [new FileSearchInfo(logs, "*.log", 2)]).GetLogFiles();
        var archive = await new DiagnosticsArchiver().CreateArchive(
            Path.Combine(_folder, "diagnostics.zip"),
            ["OS Info", "GPU Info"],
            "Event Logs",
            logFiles,
            [
                new FileData { FileName = "bypasser.json", FileContent = "{}" },
                new FileData { FileName = "empty.json", FileContent = " " },
            ]);

        using var zip = ZipFile.OpenRead(archive);
        // Ordinal order puts capitals first: "DiagnosticsLog.log" and "EventViewerLog.log" sort
        // before "bypasser.json".
        Assert.Equal(
            new[] { "DiagnosticsLog.log", "EventViewerLog.log", "bypasser.json", "newer.log", "newest.log" },
            zip.Entries.Select(e => e.FullName).Order(StringComparer.Ordinal));
        using var reader = new StreamReader(zip.GetEntry("DiagnosticsLog.log")!.Open());
        // The texts are joined with CRLF, with no line break after the last one.
        Assert.Equal("OS Info\r\nGPU Info", reader.ReadToEnd());
    }

    public void Dispose() => Directory.Delete(_folder, recursive: true);

    private static void WriteLog(string folder, string name, int hoursAgo)
    {
        var path = Path.Combine(folder, name);
        File.WriteAllText(path, name);
        File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddHours(-hoursAgo));
    }
}
