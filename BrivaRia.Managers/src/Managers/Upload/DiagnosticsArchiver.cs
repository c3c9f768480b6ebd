/*
 * Builds the diagnostics zip. On-disk log files, the collected diagnostics text, the event-log
 * text and any valid custom files each become entries in a new archive at the destination path.
 * FileArchive owns the file stream and the ZipArchive and finalizes both when it is disposed,
 * before the caller receives the path. Log files that cannot be opened exclusively are archived
 * from a temporary copy.
 */
using NLog;
using BrivaRia.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;

namespace BrivaRia.Managers.Upload;

public class DiagnosticsArchiver
{
    public async Task<string> CreateArchive(
        string destinationPath,
        IEnumerable<string> diagnostics,
        string eventViewer,
        IEnumerable<string> logFilesPaths,
        List<FileData> customFiles)
    {
        // The using declaration disposes the archive when the method exits, after all entries are
        // written, so the returned path points to a complete zip.
        using var archive = new FileArchive(destinationPath);

        archive.AddFiles(logFilesPaths);
        // All diagnostics sections go into one text entry, separated by CRLF line breaks.
        await AddOutput(archive, "DiagnosticsLog.log", string.Join("\r\n", diagnostics));
        await AddOutput(archive, "EventViewerLog.log", eventViewer);
        await AddCustomFiles(customFiles, archive);

        return destinationPath;
    }

    private static async Task AddCustomFiles(List<FileData> customFiles, FileArchive archive)
    {
        // A null list, as passed for local saves, adds nothing.
        if (customFiles is null)
        {
            return;
        }

        // Custom files that fail IsValid are skipped without logging.
        var filesToArchive = customFiles.Where(customFile => customFile.IsValid);

        foreach (var customFile in filesToArchive)
        {
            await AddOutput(archive, customFile.FileName, customFile.FileContent);
        }
    }

    private static async Task AddOutput(FileArchive archive, string fileName, string fileContent)
    {
        await archive.AddTextFile(fileName, fileContent);
    }

    private sealed class FileArchive : IDisposable
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly ZipArchive _archive;
        private readonly Stream _stream;

        public FileArchive(string destination)
        {
            // FileMode.Create overwrites any file that already exists at the destination.
            _stream = new FileStream(destination, FileMode.Create);
            // leaveOpen keeps the stream alive after the ZipArchive is disposed, so Dispose can
            // close the stream itself.
            _archive = new ZipArchive(_stream, ZipArchiveMode.Create, leaveOpen: true);
        }

        public async Task AddTextFile(string entryName, string text)
        {
            var entry = _archive.CreateEntry(entryName);

            // In Create mode only one entry can be open at a time, so the writer, and with it the
            // entry stream, is disposed before the next entry is created.
            await using var writer = new StreamWriter(entry.Open());

            await writer.WriteAsync(text);
        }

        public void AddFiles(IEnumerable<string> files)
        {
            foreach (var file in files)
            {
                AddFile(file);
            }
        }

        private void AddFile(string file)
        {
            if (CanOpenFile(file))
            {
                // Entries use only the file name, so the folder structure is not kept inside the
                // archive.
                _archive.CreateEntryFromFile(file, Path.GetFileName(file));
            }
            else
            {
                _logger.Info("Cannot open file, adding copy: " + Path.GetFileName(file));
                CreateEntryFromFileCopy(file);
            }
        }

        public void Dispose()
        {
            // The ZipArchive must be disposed before the stream closes, because disposing it
            // writes the archive's central directory to the stream.
            _archive.Dispose();
            _stream.Close();
            _stream.Dispose();
        }

        private bool CanOpenFile(string file)
        {
            try
            {
                // FileShare.None fails while any other handle is open on the file, such as a log
                // still being written, and that sends the file down the copy path.
                using (var _ = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return true;
                }
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        private void CreateEntryFromFileCopy(string file)
        {
            // A fresh GUID folder lets the copy keep its original file name, which becomes the
            // entry name, without clashing with other temporary files.
            var tempFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(tempFilePath);

            var filePath = Path.Combine(tempFilePath, Path.GetFileName(file));

            File.Copy(file, filePath);

            _archive.CreateEntryFromFile(filePath, Path.GetFileName(filePath));

            File.Delete(filePath);
            Directory.Delete(tempFilePath);
        }
    }
}
