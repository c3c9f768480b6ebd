/*
 * Supplies one directory's files and subdirectories as a scan source, using the directory as Root
 * and leaving the listing to the file system service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calvelix.Utilities.FileSystem;
using NLog;

namespace Calvelix.AntivirusLibrary.FileSystem.Sources
{
    public class DirectorySource : IFileSource
    {
        private readonly IFileSystemService _fileSystemService;
        private readonly string _directory;

        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        public DirectorySource(string path, IFileSystemService fileSystemService)
        {
            _fileSystemService = fileSystemService;
            _directory = path;
        }

        public string Root => _directory;

        public IEnumerable<string> EnumerateFiles()
        {
            // A listing failure is logged and turned into an empty result, so one unreadable
            // directory does not stop the caller; the try covers only the call itself, not later
            // iteration of the returned sequence.
            try
            {
                return _fileSystemService.GetFiles(Root);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to get files.");
                return Enumerable.Empty<string>();
            }
        }

        public IEnumerable<string> EnumerateDirectories()
        {
            try
            {
                return _fileSystemService.EnumerateDirectories(Root);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to get directories.");
                return Enumerable.Empty<string>();
            }
        }
    }
}
