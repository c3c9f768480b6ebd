/*
 * Treats a shortcut as a scan source: Root is the shortcut path itself, and the only file yielded
 * is the shortcut's target, when that target is a file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calvelix.Utilities.FileSystem;
using NLog;

namespace Calvelix.AntivirusLibrary.FileSystem.Sources
{
    public class LinkSource : IFileSource
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly Lazy<string> _lazyTarget;
        private readonly IFileSystemService _fileSystemService;
        private readonly string _pathLink;

        public LinkSource(string pathLink, IFileSystemService fileSystemService)
        {
            // Target resolution waits for the first enumeration and is then cached; in Lazy's
            // default mode, an exception from GetShortcutTarget is cached too and thrown again on
            // later reads.
            _lazyTarget = new Lazy<string>(() => GetTarget(pathLink));
            _fileSystemService = fileSystemService;
            _pathLink = pathLink;
        }

        public string Root => _pathLink;

        public IEnumerable<string> EnumerateFiles()
        {
            var target = _lazyTarget.Value;
            if (IsFile(target))
            {
                yield return target;
            }
        }

        public IEnumerable<string> EnumerateDirectories()
        {
            // Directory targets are never expanded, so a shortcut to a folder yields nothing.
            return Enumerable.Empty<string>();
        }

        private string GetTarget(string path)
        {
            return _fileSystemService.GetShortcutTarget(path);
        }

        private bool IsFile(string path)
        {
            try
            {
                return _fileSystemService.IsFile(path);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"Failed to check {nameof(IFileSystemService.IsFile)} for path {path}");
                return false;
            }
        }
    }
}
