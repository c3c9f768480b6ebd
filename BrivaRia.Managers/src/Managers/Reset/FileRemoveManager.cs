/*
 * Removes an app's files from its Local, Roaming and ProgramData folders while keeping a few named
 * files and one subtree. Files are listed through IFileManager, filtered against skip lists, then
 * deleted one by one; the folders themselves stay. A failed file deletion is logged and the others
 * continue, while a failure listing a folder skips the remaining steps.
 */
using NLog;
using BrivaRia.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BrivaRia.Managers.Reset;

public class FileRemoveManager
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// This message is logged whenever a listing step throws; the exception is not rethrown to the
    /// caller.
    /// </summary>
    private const string ErrorMsg = "The action can’t be completed because some files are still open. " +
                                    "Please close the files and try again or contact our support team.";

    private readonly IFileManager _directory;

    /// <summary>
    /// The default constructor works on the real file system; the other constructor accepts any
    /// IFileManager.
    /// </summary>
    public FileRemoveManager() : this(new FileManager())
    {
    }

    public FileRemoveManager(IFileManager directory)
    {
        _directory = directory;
    }

    public void DeleteFiles(string appName)
    {
        try
        {
            // The steps run in this order, and an exception in one skips the steps after it.
            DeleteLocal(appName);
            DeleteAppData(appName);
            DeleteProgramData(appName);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, ErrorMsg);
        }
    }

    private void DeleteLocal(string appName)
    {
        var appDataLocalPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), appName);

        var files = GetAllFilesInDirectory(appDataLocalPath);

        DeleteFiles(files);
    }

    private void DeleteAppData(string appName)
    {
        var appDataRoamingPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), appName);
        var generalLocationsFilePath = Path.Combine(appDataRoamingPath, "general_locations.dat");
        var appDataRoamingDiagnosticsLogFilePath = Path.Combine(appDataRoamingPath, "diagnosticsAppLog.log");

        // Keeps general_locations.dat and diagnosticsAppLog.log in the Roaming folder.
        var files = GetAllFilesInDirectory(
            path: appDataRoamingPath,
            filesToSkip: new[] { generalLocationsFilePath, appDataRoamingDiagnosticsLogFilePath });

        DeleteFiles(files);
    }

    private void DeleteProgramData(string appName)
    {
        var programDataLocalPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), appName);
        var antivirusDatabaseFilePath = Path.Combine(programDataLocalPath, "antivirus.db");
        var directoriesToSkip = Path.Combine(programDataLocalPath, "Endpoint Protection SDK");

        // Keeps antivirus.db, and every file whose directory name starts with the Endpoint
        // Protection SDK path.
        var files = GetAllFilesInDirectory(
            path: programDataLocalPath,
            filesToSkip: new[] { antivirusDatabaseFilePath },
            directoriesToSkip: new[] { directoriesToSkip });

        DeleteFiles(files);
    }

    private IEnumerable<IFileInfo> GetAllFilesInDirectory(string path, string[] filesToSkip = null,
        string[] directoriesToSkip = null)
    {
        filesToSkip ??= Array.Empty<string>();
        directoriesToSkip ??= Array.Empty<string>();

        // A missing folder yields no files, instead of letting the directory listing throw.
        if (!_directory.Exists(path))
        {
            return Array.Empty<IFileInfo>();
        }

        // Files are compared by exact full-path match and directories by prefix, so files in
        // folders nested under a skipped directory are kept too. The listing itself happens now,
        // but both filters run lazily while DeleteFiles enumerates.
        return _directory.GetAllFiles(path)
            .Where(f => !directoriesToSkip.Any(skipDir => f.DirectoryName.StartsWith(skipDir)))
            .Where(f => !filesToSkip.Contains(f.FullName));
    }

    private void DeleteFiles(IEnumerable<IFileInfo> files)
    {
        foreach (var file in files)
        {
            try
            {
                // Each file has its own catch, so one file that cannot be deleted does not stop
                // the others.
                _directory.DeleteFile(file.FullName);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to delete file " + file.FullName);
            }
        }
    }
}
