/*
 * Serves an explicit list of paths as a scan source with an empty Root, sorting the entries into
 * files and directories by asking the file system service about each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calvelix.Utilities.FileSystem;
using NLog;

namespace Calvelix.AntivirusLibrary.FileSystem.Sources
{
    public class EntrySource : IFileSource
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IFileSystemService _fileSystemService;
        private readonly IReadOnlyCollection<string> _entry;

        public EntrySource(IEnumerable<string> paths, IFileSystemService fileSystemService)
        {
            _fileSystemService = fileSystemService;
            // Copied once, so later changes to the passed sequence are not seen; a path that is
            // neither a file nor a directory appears in neither list.
            _entry = paths.ToArray();
        }

        public string Root => string.Empty;

        /// <summary>
        /// Deferred: each enumeration queries the file system again for every entry.
        /// </summary>
        public IEnumerable<string> EnumerateFiles() => _entry.Where(IsFile);

        public IEnumerable<string> EnumerateDirectories() => _entry.Where(IsDirectory);

        private bool IsFile(string path)
        {
            try
            {
                return _fileSystemService.IsFile(path);
            }
            catch (Exception ex)
            {
                // A failed check is logged and counts as "not a file", so the path is dropped from
                // the list.
                _logger.Error(ex, $"Failed to check {nameof(IFileSystemService.IsFile)} for path {path}");
                return false;
            }
        }

        private bool IsDirectory(string path)
        {
            try
            {
                return _fileSystemService.IsDirectory(path);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"Failed to check {nameof(IFileSystemService.IsDirectory)} for path {path}");
                return false;
            }
        }
    }
}
