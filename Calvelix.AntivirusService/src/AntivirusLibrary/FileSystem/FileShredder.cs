/*
 * Deletes a list of files on a thread-pool thread, one after another. Each file is handled on its
 * own, so a missing file is skipped and a failing delete is logged without stopping the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using NLog;

namespace Calvelix.AntivirusLibrary.FileSystem
{
    public class FileShredder
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public async Task DeleteFiles(IEnumerable<string> filesToDelete)
        {
            // The sequence is enumerated inside the task, so a lazy sequence is evaluated off the
            // caller's thread.
            await Task.Run(() =>
            {
                foreach (var file in filesToDelete)
                    DeleteFile(file);
            });
        }

        private static void DeleteFile(string fileToDelete)
        {
            try
            {
                logger.Info($@"Deleting file: {fileToDelete}");
                // A path that no longer exists is treated as done, with nothing more logged.
                if (!File.Exists(fileToDelete))
                    return;

                File.Delete(fileToDelete);
                logger.Info($@"File deleted: {fileToDelete}");
            }
            catch (Exception ex)
            {
                logger.Error(ex, $@"Exception while deleting file");
            }
        }
    }
}
