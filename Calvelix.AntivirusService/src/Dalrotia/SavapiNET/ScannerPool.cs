/*
 * Spreads file scans over a fixed number of scanners, each driven by a ScannerAgent thread that
 * takes paths from one shared bounded queue. ScanFile and ScanDirectory queue paths through
 * ProcessSingleFile, which counts each path in a TaskDoneMonitor shared with Scanner instances
 * unless the abort flag is set; ScanDirectory then waits on that monitor. Events from every
 * scanner are re-raised by the pool with the original sender. AbortScan empties the queue and
 * waits, and Dispose posts one stop sentinel per agent before joining them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Dalrotia.SavapiNET
{

    public sealed class ScannerPool : IScanner
    {
        readonly BlockingCollection<string> _source;
        readonly List<ScannerAgent> _scanners = new List<ScannerAgent>();
        readonly SavapiOptions _options;

        /// <summary>
        /// Creates a object pool of scanners
        /// </summary>
        public ScannerPool(int instanceCount)
            : this(instanceCount, Savapi.Create)
        {

        }

        private readonly AWLFileFilter _filter = new AWLFileFilter();
        private ThreadSafeBool _scanAborted = new ThreadSafeBool();

        private TaskDoneMonitor _taskDoneMonitor = new TaskDoneMonitor();

        public ScannerPool(int instanceCount, Func<IScanner> scannerFactory)
        {
            // The queue holds at most twice the scanner count: with 4 scanners, 8 paths can wait,
            // and a ninth Add blocks until an agent takes one. A count of 0 gives a capacity of 0,
            // which BlockingCollection rejects with an exception.
            _source = new BlockingCollection<string>(instanceCount * 2);

            for (int i = 0; i < instanceCount; i++)
            {
                IScanner scanner = scannerFactory.Invoke();

                scanner.OnReportFileStatus += Scanner_OnReportFileStatus;
                scanner.OnReportError += Scanner_OnReportError;
                scanner.OnPreScan += Scanner_OnPreScan;
                scanner.OnArchiveOpen += Scanner_OnArchiveOpen;
                scanner.OnReportProgress += Scanner_OnReportProgress;
                scanner.OnReportContent += Scanner_OnReportContent;
                scanner.OnReportScanDetails += Scanner_OnReportScanDetails;

                // Only Scanner instances receive the shared monitor; other IScanner
                // implementations are not tied into the task count.
                if (scanner is Scanner)
                    (scanner as Scanner).SetTaskDoneMonitor = _taskDoneMonitor;

                ScannerAgent agent = new ScannerAgent(_source, scanner);
                _scanners.Add(agent);
            }

            // collect all options of individual scanners into a single option instance
            List<SavapiOptions> scannerOptions = new List<SavapiOptions>();
            _scanners.ForEach(e => scannerOptions.Add(e.Scanner.Options));
            // Reads come from the first scanner's options, and writes go to all of them.
            _options = new ScannerPoolOptions(scannerOptions);

            // start worker threads
            _scanners.ForEach(e => e.Start());
        }

        #region IScanner members

        public event EventHandler<FileStatusEventArgs> OnReportFileStatus = delegate { };

        public event EventHandler<ErrorEventArgs> OnReportError = delegate { };

        public event EventHandler<PreScanEventArgs> OnPreScan = delegate { };

        public event EventHandler<OpenArchiveEventArgs> OnArchiveOpen = delegate { };

        public event EventHandler<ReportProgressEventArgs> OnReportProgress = delegate { };

        public event EventHandler<ReportContentEventArgs> OnReportContent = delegate { };

        public event EventHandler<ReportScanDetailsEventArgs> OnReportScanDetails = delegate { };

        public SavapiOptions Options => _options;
        /// <summary>
        /// Returns Success once the path is queued; the result of the scan itself arrives through
        /// the events.
        /// </summary>
        public Status ScanFile(string filePath)
        {
            // Clears any earlier abort so that this call is not skipped.
            _scanAborted.SafeValue = false;
            return ProcessSingleFile(filePath);
        }

        public void ScanDirectory(string directoryPath)
        {
            _scanAborted.SafeValue = false;
            // Each path the filter hands to the callback is counted and queued; exceptions are
            // raised as OnReportError.
            _filter.Exclude(directoryPath, filePath => ProcessSingleFile(filePath), HandleException);
            // Blocks until the count of queued paths falls back to zero.
            _taskDoneMonitor.Join();
        }

        /// <summary>
        /// Queues a file for scanning
        /// </summary>
        public void EnqueueScan(string filePath)
        {
            // Blocks when the queue is full, and adds nothing to the monitor count.
            _source.Add(filePath);
        }

        /// <summary>
        /// Signal all queued file scans to abort. Only the inprogress scans will continue to run until finish.
        /// This method is virtually thread-safe to be called from separated thread.
        /// </summary>
        public void AbortScan()
        {
            // The abort flag set next makes ProcessSingleFile queue nothing further while the
            // queue is being emptied.
            _filter.PausePath();
            _scanAborted.SafeValue = true;

            // cancel enqueued scans
            foreach (var scanner in _scanners)
            {
                scanner.Scanner.AbortScan();
            }

            string unused;
            // Each path removed here will never be scanned, so it is marked done to keep the
            // monitor count matched.
            while (_source.TryTake(out unused))
            {
                _taskDoneMonitor.TaskDone();
            }

            // Waits for the scans already in progress to finish.
            _taskDoneMonitor.Join();

            foreach (var scanner in _scanners)
            {
                // Clears the abort state so that these scanners can run later scans.
                if (scanner.Scanner is Scanner)
                    (scanner.Scanner as Scanner).ScanAborted = false;
            }
        }

        /// <summary>
        /// (IDisposable.Dispose) Stop the worker threads and dispose all internal scanners and resources.
        /// </summary>
        public void Dispose()
        {
            // add stop tags, all threads blocking at Take() will exit after grabbing a stop tag
            for (int i = 0; i < _scanners.Count; ++i)
                _source.Add(ScannerAgent.StopTag);

            // Each agent exits after taking one StopTag, so by now there is one tag for each Join
            // in the agent's Dispose.
            foreach (var scanner in _scanners)
            {
                scanner.Dispose();
            }
        }
        /// <summary>
        /// The loop body runs at most once. It counts the task before queueing the path, so that
        /// emptying the queue in AbortScan cannot mark the path done before it has been counted.
        /// Both branches return Success.
        /// </summary>
        private Status ProcessSingleFile(string filePath)
        {
            while (!_scanAborted.SafeValue)
            {
                _taskDoneMonitor.AddTask();
                EnqueueScan(filePath);
                return Status.Success;
            }

            return Status.Success;
        }

        private void HandleException(Exception ex)
        {
            // Filter exceptions are reported as generic errors at Error level.
            OnReportError.Raise(this, new ErrorEventArgs(new ErrorData { Category = ErrorCategory.Generic, ErrorLevel = ErrorLevel.Error }, ex));
        }
        #endregion


        #region Event helpers

        /// <summary>
        /// The scanner's own sender is passed through, so handlers can tell which instance raised
        /// the event.
        /// </summary>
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

        #endregion
    }
}
