/*
 * Spreads file scans across several scanner agents that share one bounded queue of paths. The
 * constructor creates one agent per instance, each with its own scanner from the factory. It
 * forwards every agent's scanner events through the pool's own events, merges the agents' options,
 * and then starts the agents. ScanFile and ScanDirectory queue paths, the directory case through
 * the enumerator's callback. They then poll until the queue is empty and no scanner is busy.
 * Pause, continue and abort go to every agent and to the enumerator, and Dispose sends each agent
 * a stop tag.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Dalrotia.SavapiNET;
using Calvelix.AntivirusLibrary.FileSystem;
using NLog;

namespace Calvelix.AntivirusLibrary
{
    public sealed class ScannerPool : IScanner, IDisposable
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly List<ScannerAgent> _scanners = new List<ScannerAgent>();

        /// <summary>
        /// Bounded to instanceCount * 2, so Add blocks when it is full and the producer is held to
        /// the agents' pace; with 4 agents, at most 8 paths wait.
        /// </summary>
        private readonly BlockingCollection<string> _jobs;

        /// <summary>
        /// Created signaled and shared by every agent; being auto-reset, each Set releases only one
        /// waiting agent.
        /// </summary>
        private readonly AutoResetEvent _continueEvent = new AutoResetEvent(true);

        private readonly SavapiOptions _savapiOptions;
        private readonly Calvelix.AntivirusLibrary.FileSystem.FileEnumerator _fileEnumerator;

        /// <summary>
        /// Set by AbortScan so Scan stops queuing; cleared again by ScanFile and ScanDirectory.
        /// </summary>
        private bool _isAborting = false;
        /// <summary>
        /// Uses Savapi.CreateScanner as the factory; _fileEnumerator is assigned only after the
        /// private constructor has already started the agents.
        /// </summary>
        public ScannerPool(int instanceCount, FileEnumerator fileEnumerator)
            : this(instanceCount, Savapi.CreateScanner)
        {
            this._fileEnumerator = fileEnumerator;
        }
        private ScannerPool(int instanceCount, Func<IScanner> scannerFactory)
        {
            _jobs = new BlockingCollection<string>(instanceCount * 2);

            for (var i = 0; i < instanceCount; i++)
            {
                // Each agent gets its own scanner instance but shares the queue and the continue
                // event.
                var scanner = new ScannerAgent(_jobs, scannerFactory(), _continueEvent);

                _scanners.Add(scanner);

                // The handlers re-raise with the original sender, so subscribers can tell which
                // agent reported.
                scanner.Scanner.OnReportFileStatus += Scanner_OnReportFileStatus;
                scanner.Scanner.OnReportError += Scanner_OnReportError;
                scanner.Scanner.OnPreScan += Scanner_OnPreScan;
                scanner.Scanner.OnArchiveOpen += Scanner_OnArchiveOpen;
                scanner.Scanner.OnReportProgress += Scanner_OnReportProgress;
                scanner.Scanner.OnReportContent += Scanner_OnReportContent;
                scanner.Scanner.OnReportScanDetails += Scanner_OnReportScanDetails;
            }

            var options = new List<SavapiOptions>();

            _scanners.ForEach(scanner => options.Add(scanner.Scanner.Options));

            // Exposed through Options as one combined view of every agent's options.
            _savapiOptions = new ScannerPoolOptions(options);

            // Started last, once all handlers are wired and the options are collected.
            _scanners.ForEach(p => p.Start());
        }

        #region Event handlers

        public event EventHandler<FileStatusEventArgs> OnReportFileStatus;

        public event EventHandler<ErrorEventArgs> OnReportError;

        public event EventHandler<PreScanEventArgs> OnPreScan;

        public event EventHandler<OpenArchiveEventArgs> OnArchiveOpen;

        public event EventHandler<ReportProgressEventArgs> OnReportProgress;

        public event EventHandler<ReportContentEventArgs> OnReportContent;

        public event EventHandler<ReportScanDetailsEventArgs> OnReportScanDetails;

        #endregion

        public SavapiOptions Options => _savapiOptions;

        public void PauseScan()
        {
            _scanners.ForEach(p => p.Pause());

            // Agents pause before the enumerator, which then stops producing paths.
            _fileEnumerator.PauseEnumeration();
        }

        public void ContinueScan()
        {
            _scanners.ForEach(p => p.Continue());

            // One Set per agent, after every agent has been told to continue, since each Set
            // releases only one waiting agent.
            _scanners.ForEach(p => _continueEvent.Set());

            _fileEnumerator.ContinueEnumeration();
        }

        public Status ScanFile(string filePath)
        {
            var status = Scan(filePath);

            // The returned status only says whether the path was queued, not how the scan ended.
            WaitUntilScanned();

            _isAborting = false;

            return status;
        }

        public void ScanDirectory(string directoryPath)
        {
            // Enumerate calls ProcessJob for each file; enumeration errors are logged rather than
            // rethrown.
            _fileEnumerator.Enumerate(directoryPath, ProcessJob, enumeratorException =>
            {
                _logger.Error(enumeratorException.Message);
            });

            _isAborting = false;

            WaitUntilScanned();
        }

        private Status Scan(string filePath)
        {
            // The loop runs at most once and acts as an if: the path is queued unless an abort is
            // in progress.
            while (!_isAborting)
            {
                Queue(filePath);
                break;
            }

            return Status.Success;
        }

        public void AbortScan()
        {
            _isAborting = true;

            _fileEnumerator.AbortEnumerating();

            // After every scanner is told to abort, the pending paths are drained with TryTake so
            // agents find no more work.
            foreach (var scanner in _scanners)
            {
                scanner.Scanner.AbortScan();
            }

            while (_jobs.TryTake(out _)) ;
        }

        public void Dispose()
        {
            // One stop tag per agent, so each agent takes one and ends; Add blocks while the queue
            // is full.
            for (var i = 0; i < _scanners.Count; i++)
            {
                _jobs.Add(ScannerAgent.StopTag);
            }

            _scanners.ForEach(p => p.Dispose());
        }

        private void WaitUntilScanned()
        {
            while (true)
            {
                // Both checks are needed, because an agent may already have taken a path and still
                // be scanning it while the queue reads zero.
                var backlogCount = _jobs.Count;

                if (backlogCount == 0 && AllScannersFinishedTheirTasks())
                {
                    break;
                }

                // Polls every 100 ms.
                Thread.Sleep(100);
            }
        }

        #region Private

        private void Queue(string path)
        {
            _jobs.Add(path);
        }

        private bool AllScannersFinishedTheirTasks()
        {
            // The cast throws InvalidCastException if the factory yields an IScanner that is not a
            // Scanner.
            return _scanners.All(scanner => !((Scanner)scanner.Scanner).IsScanning());
        }

        private void Scanner_OnReportFileStatus(object sender, FileStatusEventArgs e)
        {
            OnReportFileStatus?.Invoke(sender, e);
        }

        private void Scanner_OnReportError(object sender, ErrorEventArgs e)
        {
            OnReportError?.Invoke(sender, e);
        }

        private void Scanner_OnPreScan(object sender, PreScanEventArgs e)
        {
            OnPreScan?.Invoke(sender, e);
        }

        private void Scanner_OnArchiveOpen(object sender, OpenArchiveEventArgs e)
        {
            OnArchiveOpen?.Invoke(sender, e);
        }

        private void Scanner_OnReportProgress(object sender, ReportProgressEventArgs e)
        {
            OnReportProgress?.Invoke(sender, e);
        }

        private void Scanner_OnReportContent(object sender, ReportContentEventArgs e)
        {
            OnReportContent?.Invoke(sender, e);
        }

        private void Scanner_OnReportScanDetails(object sender, ReportScanDetailsEventArgs e)
        {
            OnReportScanDetails?.Invoke(sender, e);
        }

        /// <summary>
        /// The enumerator's per-file callback; it discards Scan's status.
        /// </summary>
        private void ProcessJob(string filePath)
        {
            Scan(filePath);
        }

        #endregion
    }
}
