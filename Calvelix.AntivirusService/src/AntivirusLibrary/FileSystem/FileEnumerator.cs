/*
 * Walks a set of starting entries breadth-first and hands each file path found to a callback. A
 * queue holds sources to expand. It starts with the entry, then adds subdirectories and ".lnk"
 * paths, which are expanded instead of yielded. Paths matching an exclusion are dropped, so
 * excluded directories are never descended into. Other callers can pause, resume or abort the walk
 * through shared flags and an event that the loop waits on between paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calvelix.AntivirusLibrary.FileSystem.Sources;
using Calvelix.AntivirusLibrary.Logging;
using Calvelix.Utilities.FileSystem;
using NLog;

namespace Calvelix.AntivirusLibrary.FileSystem
{
    /// <summary>
    /// Enumerates filesystem depending on files or directories
    /// </summary>
    public partial class FileEnumerator
    {
        private static readonly ILogger _logger = ScanLogManager.GetLogger<FileEnumerator>();

        private readonly IFileSystemService _fileSystemService;
        private bool _isAborted;
        private string[] _exclusions = System.Array.Empty<string>();
        private Action<string> _enumeratorAction;
        /// <summary>
        /// Starts unsignaled, so a wait blocks until ContinueEnumeration or AbortEnumerating sets
        /// it. If it is set while nobody waits, it stays signaled and the next pause wait returns
        /// at once.
        /// </summary>
        private System.Threading.AutoResetEvent _pauseHandle = new System.Threading.AutoResetEvent(false);
        private bool _isPaused = false;

        public bool IsPaused
        {
            get => _isPaused;
            private set => _isPaused = value;
        }

        public FileEnumerator(IFileSystemService fileSystemService)
        {
            _fileSystemService = fileSystemService;
        }

        public void AbortEnumerating()
        {
            _isAborted = true;
            // Releases a paused wait so the loop can reach its abort check and stop.
            _pauseHandle.Set();
        }

        public void PauseEnumeration()
        {
            IsPaused = true;
        }

        public void SetExclusions(string[] exclusions)
        {
            _exclusions = exclusions;
        }

        public void ContinueEnumeration()
        {
            IsPaused = false;
            _pauseHandle.Set();
            _logger.Info("Enumeration continued");
        }

        public void Enumerate(string directory, Action<string> action)
        {
            Enumerate(new[] { directory }, action);
        }

        private void Enumerate(params string[] entry)
        {
            if (IsPaused)
            {
                _pauseHandle.WaitOne();
            }

            if (_isAborted)
            {
                return;
            }

            try
            {
                var source = new EntrySource(entry, _fileSystemService);
                // The sequence is lazy, so directories are read only as the loop below pulls
                // paths.
                var paths = EnumerateInternal(source);
                foreach (var path in paths)
                {
                    // Pause is checked before each path's callback, so the callback already
                    // running finishes first.
                    if (IsPaused)
                    {
                        _pauseHandle.WaitOne();
                    }

                    if (_isAborted)
                    {
                        break;
                    }

                    _enumeratorAction.Invoke(path);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the caller returns normally after a
                // partial walk.
                _logger.Error(ex, "Enumeration was aborted unexpectedly");
            }
        }

        private IEnumerable<string> EnumerateInternal(EntrySource entry)
        {
            var filesToCheck = new Queue<IFileSource>();
            filesToCheck.Enqueue(entry);
            while (filesToCheck.Count > 0)
            {
                if (_isAborted)
                {
                    break;
                }

                var file = filesToCheck.Dequeue();
                // A source's files are yielded before its subdirectories are queued, so shallower
                // files come out before deeper ones.
                var files = file.EnumerateFiles().Where(IsNotExcluded);
                foreach (var path in files)
                {
                    if (IsLink(path))
                    {
                        var link = new LinkSource(path, _fileSystemService);
                        filesToCheck.Enqueue(link);
                        continue;
                    }

                    yield return path;
                }

                var directories = file.EnumerateDirectories().Where(IsNotExcluded);
                foreach (var directory in directories)
                {
                    var source = new DirectorySource(directory, _fileSystemService);
                    filesToCheck.Enqueue(source);
                }
            }
        }

        private bool IsNotExcluded(string filePath)
        {
            return !IsExcluded(filePath);
        }

        private bool IsExcluded(string filePath)
        {
            return _exclusions.Any(exclusion =>
                PathOperations.Contains(filePath, exclusion, StringComparison.OrdinalIgnoreCase));
        }

        private static bool IsLink(string file)
        {
            // The default EndsWith comparison is case-sensitive, so "b.lnk" is expanded as a link
            // while "b.LNK" is yielded as an ordinary file.
            return file.EndsWith(".lnk");
        }
    }
}
