/*
 * Deletes an application's data under three standard folders named after the same appName. It
 * removes the subdirectories in local app data, the subdirectories and most files in roaming app
 * data, and the whole folder in common app data. The steps run in that order and stop at the first
 * IOException, which is logged and rethrown wrapped in DiagnosticsException; earlier deletions are
 * not undone. Other exception types, such as access denied, pass through unwrapped.
 */
using System;
using System.IO;
using NLog;
using BrivaRia.Exceptions;

namespace BrivaRia.Managers.Reset
{
    public class FileManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        
        public void DeleteFiles(string appName)
        {
            try
            {
                DeleteAppFiles(appName);
                DeleteTempFiles(appName);
                DeleteElam(appName);
            }
            catch (IOException e)
            {
                Logger.Error(e, "Could not clear folders");
                throw new DiagnosticsException("Could not clear folders", e);
            }
        }

        private static void DeleteAppFiles(string folder)
        {
            var directoryPath =
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), folder);
            // A missing folder means there is nothing to delete, and the method returns without
            // error.
            if (!Directory.Exists(directoryPath))
            {
                return;
            }
            // Only subdirectories are removed here, so files directly inside the local folder, and
            // the folder itself, remain.
            var directories = Directory.EnumerateDirectories(directoryPath);
            foreach (var directory in directories)
            {
                var directoryInfo = new DirectoryInfo(directory);
                directoryInfo.Delete(true);
            }
        }

        private static void DeleteTempFiles(string folder)
        {
            
            // This path is under the roaming ApplicationData folder.
            var directoryPath =
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    folder);
            if (!Directory.Exists(directoryPath))
            {
                return;
            }
            var directories = Directory.EnumerateDirectories(directoryPath);
            foreach (var directory in directories)
            {
                var directoryInfo = new DirectoryInfo(directory);
                directoryInfo.Delete(true);
            }

            // Top-level files are deleted except one named exactly "installations.json", using a
            // case-sensitive ordinal compare. That file survives along with the folder itself.
            var files = new DirectoryInfo(directoryPath).GetFiles();
            foreach (var file in files)
            {
                if (!file.Name.Equals("installations.json"))
                {
                    file.Delete();
                }
                
            }
        }

        private static void DeleteElam(string folder)
        {
            var directoryPath =
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    folder);
            if (!Directory.Exists(directoryPath))
            {
                return;
            }
            // This recursive delete removes the folder itself as well, unlike the other two steps.
            Directory.Delete(directoryPath, true);
        }
    }
}
