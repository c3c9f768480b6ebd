using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.AntivirusLibrary.AntivirusContracts.FileScanner;

namespace Calvelix.AntivirusLibrary.Quarantine
{
    /// <summary>
    /// Moves files reported by the scanner into the quarantine folder and records the original and
    /// quarantine paths in the database.
    /// </summary>
    public class FileQuarantine
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private readonly string _quarantineFolder;
        private readonly QuarantineDatabase _quarantineDatabase;

        public FileQuarantine(OnAccessScanner onAccess, FileScanner fileScanner, QuarantineDatabase quarantineDatabase)
        {
            _quarantineDatabase = quarantineDatabase;
            _quarantineFolder =
                Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Calvelix",
                    "quarantine");
            fileScanner.OnThreatFound += FileScannerOnOnThreatFound;
        }

        private void MoveFileToQuarantine(string filePath)
        {
            // Runs on the thread pool, so the scanner's event handler returns without waiting for
            // the move.
            Task.Run(() => MoveFile(filePath));
        }

        private void MoveFile(string file)
        {
            logger.Info($@"Quarantining file {file}");
            // Missing files and files of 1,000,000,000 bytes or more are not moved into the
            // quarantine folder; they go beside the original instead.
            if (!FileExists(file))
            {
                MovePotentiallyExistingFile(file);
                return;
            }

            CreateFolderIfRequired();
            MoveFileRandomly(file);
        }

        private void MovePotentiallyExistingFile(string file)
        {
            // Example: "C:\a\b.exe" becomes "C:\a\b.exe.virus".
            string quarantinedFilePath = file + ".virus";
            MoveFileSafe(file, quarantinedFilePath);
        }

        private void MoveFileRandomly(string file)
        {
            // A random name keeps files with the same original name from clashing, e.g.
            // "x1y2z3ab.c4d.virus".
            string quarantinedFilePath = Path.Combine(_quarantineFolder, Path.GetRandomFileName() + ".virus");
            MoveFileSafe(file, quarantinedFilePath);
        }

        private void CreateFolderIfRequired()
        {
            if (!Directory.Exists(_quarantineFolder))
                Directory.CreateDirectory(_quarantineFolder);
        }

        private void MoveFileSafe(string source, string destination)
        {
            try
            {
                var isSaved = MoveFile(source, destination);
                // Only successful moves are recorded in the database.
                if (isSaved)
                    _quarantineDatabase.Save(source, destination);
            }
            catch (Exception e)
            {
                logger.Error(e, "Exception while moving file");
            }
        }

        private static bool FileExists(string path)
        {
            return File.Exists(path) && new FileInfo(path).Length < 1000000000L;
        }

        /// <summary>
        /// Attempts to move a file from a source path to a destination path.
        /// Not supports directories, Only files.
        /// </summary>
        /// <returns>True if the file was moved, false if it was not.</returns>
        private static bool MoveFile(string source, string destination)
        {
            if (!File.Exists(source))
            {
                logger.Info($"{source} file has been already moved by another thread.");
                return false;
            }

            // At most four attempts: an IOException on the first three is logged and retried after
            // 250 ms, while a fourth one, or any other exception, goes to MoveFileSafe's handler.
            for (int tries = 0; tries <= 5; tries++)
            {
                try
                {
                    logger.Info($"Trying to move {source} to {destination}");
                    File.Move(source, destination);
                    return true;
                }
                catch (IOException ioe) when (tries < 3)
                {
                    logger.Error(ioe, "Error while moving file. Retrying few times.");
                    Thread.Sleep(250);
                }
            }
            return false;
        }

        private void FileScannerOnOnThreatFound(object sender, MaliciousFileInformation e)
        {
            // For a file inside an archive, the whole archive is quarantined.
            MoveFileToQuarantine(!string.IsNullOrEmpty(e.ArchiveName) ? e.ArchiveName : e.FileName);
        }
    }
}
