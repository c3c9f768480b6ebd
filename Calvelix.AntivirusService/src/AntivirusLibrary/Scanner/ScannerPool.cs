/*
 * Runs a fixed set of ScannerAgent workers over one bounded queue of file paths and relays every
 * scanner event to the pool's own subscribers. The constructor configures one Savapi scanner per
 * agent, wires its events to forwarding handlers and starts the agents. ScanItems feeds paths from
 * the FileEnumerator into the queue and blocks until the queue is empty and no agent is scanning.
 * AbortScan drains the same queue, and Dispose queues stop tags on it.
 */
using Dalrotia.SavapiNET;
using Calvelix.AntivirusLibrary.FileSystem;
using Calvelix.AntivirusLibrary.Options;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Calvelix.AntivirusLibrary.Scanner {

    public sealed class ScannerPool : IDisposable {
        private readonly List<ScannerAgent> scannerAgents = new List<ScannerAgent>();
        /// <summary>
        /// Shared by every agent; bounded, so producers block on Add while it is full.
        /// </summary>
        private readonly BlockingCollection<string> queue;
        private readonly SavapiOptions scannerPoolOptions;
        private readonly ManualScanOptions scanOptions;
        private readonly FileEnumerator fileEnumerator;
        /// <summary>
        /// One event instance shared by all agents, created already signaled.
        /// </summary>
        private readonly AutoResetEvent waitForReportEvent = new AutoResetEvent(true);
        /// <summary>
        /// Set by AbortScan and cleared at the start of each ScanItems; AddToQueue drops items
        /// while it is set.
        /// </summary>
        private bool isAborting;
        private event EventHandler<FileStatusEventArgs> onReportFileStatus;
        private event EventHandler<ErrorEventArgs> onReportError;
        private event EventHandler<PreScanEventArgs> onPreScan;
        private event EventHandler<OpenArchiveEventArgs> onArchiveOpen;
        private event EventHandler<ReportProgressEventArgs> onReportProgress;
        private event EventHandler<ReportContentEventArgs> onReportContent;
        private event EventHandler<ReportScanDetailsEventArgs> onReportScanDetails;
        private event EventHandler<ApcScanEventArgs> onApcScan;


        public ScannerPool(ManualScanOptions options, int instanceCount, FileEnumerator fileEnumerator) {
            // instanceCount sets both the agent count and the capacity, so 4 instances allow 8
            // pending paths. A count of zero or less gives a non-positive capacity, which
            // BlockingCollection rejects with ArgumentOutOfRangeException.
            this.queue = new BlockingCollection<string>(instanceCount * 2);
            // Must be assigned before the loop, since resolveScanner reads ApcRiskLevel from it.
            this.scanOptions = options;
            this.fileEnumerator = fileEnumerator;

            for (var i = 0; i < instanceCount; i++) {
                var scannerPool = resolveScanner();
                this.scannerAgents.Add(new ScannerAgent(this.queue, scannerPool, this.waitForReportEvent));

                // Subscribers of the pool thus hear from every scanner, with the original scanner
                // as sender.
                scannerPool.OnReportFileStatus += onReportFileStatusEvent;
                scannerPool.OnReportError += OnReportErrorEvent;
                scannerPool.OnPreScan += OnPreScanEvent;
                scannerPool.OnArchiveOpen += OnArchiveOpenEvent;
                scannerPool.OnReportProgress += OnReportProgressEvent;
                scannerPool.OnReportContent += OnReportContentEvent;
                scannerPool.OnReportScanDetails += OnReportScanDetailsEvent;
                scannerPool.OnApcScan += OnApcScanEvent;
            }

            // Options of all agents are gathered into one ScannerPoolOptions, exposed through
            // Options.
            var scannerOptions = new List<SavapiOptions>();
            this.scannerAgents.ForEach(scanner => scannerOptions.Add(scanner.Options));
            this.scannerPoolOptions = new ScannerPoolOptions(scannerOptions);
            // Agents start only after all are built and their scanners' events wired.
            this.scannerAgents.ForEach(scanner => scanner.Start());
        }

        /// <summary>
        /// Only the check risk level comes from ManualScanOptions; the upload risk level stays at 4
        /// whatever the options say.
        /// </summary>
        private Dalrotia.SavapiNET.Scanner resolveScanner() {
            var scanner = Savapi.CreateScanner();
            scanner.Options.ApcFileExtensionsPolicy = "none";
            scanner.Options.ApcPeMode = ApcMode.FULL;
            scanner.Options.Fpc = true;
            scanner.Options.ApcScanTimeout = 20;
            scanner.Options.FpcTimeout = 20;
            scanner.Options.ApcCheckRiskRatingLevel = this.scanOptions.ApcRiskLevel;
            scanner.Options.ApcUploadRiskRatingLevel = 4;
            return scanner;
        }

        public event EventHandler<FileStatusEventArgs> OnReportFileStatus {
            add { this.onReportFileStatus += value; }
            remove { this.onReportFileStatus -= value; }
        }

        public event EventHandler<ErrorEventArgs> OnReportError {
            add { this.onReportError += value; }
            remove { this.onReportError -= value; }
        }

        public event EventHandler<PreScanEventArgs> OnPreScan {
            add { this.onPreScan += value; }
            remove { this.onPreScan -= value; }
        }

        public event EventHandler<OpenArchiveEventArgs> OnArchiveOpen {
            add { this.onArchiveOpen += value; }
            remove { this.onArchiveOpen -= value; }
        }

        public event EventHandler<ReportProgressEventArgs> OnReportProgress {
            add { this.onReportProgress += value; }
            remove { this.onReportProgress -= value; }
        }

        public event EventHandler<ReportContentEventArgs> OnReportContent {
            add { this.onReportContent += value; }
            remove { this.onReportContent -= value; }
        }

        public event EventHandler<ReportScanDetailsEventArgs> OnReportScanDetails {
            add { this.onReportScanDetails += value; }
            remove { this.onReportScanDetails -= value; }
        }

        public event EventHandler<ApcScanEventArgs> OnApcScan {
            add { this.onApcScan += value; }
            remove { this.onApcScan -= value; }
        }

        public SavapiOptions Options => this.scannerPoolOptions;

        /// <summary>
        /// Blocks the caller: paths are queued as the enumerator yields them, each Add waiting
        /// while the queue is full, and the method returns only once WaitForFinish sees all work
        /// done.
        /// </summary>
        public void ScanItems(string[] itemPaths) {
            this.isAborting = false;
            this.fileEnumerator.Enumerate(itemPaths, item => this.AddToQueue(item));
            this.WaitForFinish();
        }

        private void AddToQueue(string item) {
            if (this.isAborting == false)
                this.AddToQueueInternal(item);
        }

        /// <summary>
        /// Since ScanItems blocks, an abort has to come from another thread; the flag is set first
        /// so enumerator callbacks still in flight stop queuing, then enumeration and agents are
        /// stopped.
        /// </summary>
        public void AbortScan() {
            var abort = true;

            this.isAborting = abort;
            this.fileEnumerator.AbortEnumerating();

            foreach (var scannerAgent in this.scannerAgents)
                scannerAgent.Abort();

            // Drains what is left so WaitForFinish sees an empty queue and can return once the
            // agents are idle.
            while (this.queue.TryTake(out var _)) { }
        }

        /// <summary>
        /// Queues one ScannerAgent.StopTag per agent before disposing them; if the queue is full
        /// each Add waits for space.
        /// </summary>
        public void Dispose() {
            for (var i = 0; i < this.scannerAgents.Count; i++)
                this.queue.Add(ScannerAgent.StopTag);

            this.scannerAgents.ForEach(scanner => scanner.Dispose());
        }

        /// <summary>
        /// Polls every 100 ms with no timeout and exits only when one check finds both the queue
        /// empty and every agent not scanning; with nothing queued and idle agents it returns at
        /// once.
        /// </summary>
        private void WaitForFinish() {
            while (true) {
                var queueCount = this.queue.Count;

                if (queueCount == 0 && this.IsAllScannersFree())
                    break;

                Thread.Sleep(100);
            }
        }

        private void AddToQueueInternal(string item) {
            this.queue.Add(item);
        }

        private bool IsAllScannersFree() {
            return this.scannerAgents.All(scannerAgent => scannerAgent.IsScanning() == false);
        }

        /// <summary>
        /// Each forwarder passes the sender and args on unchanged, doing nothing when the pool has
        /// no subscriber.
        /// </summary>
        private void onReportFileStatusEvent(object sender, FileStatusEventArgs e) {
            this.onReportFileStatus?.Invoke(sender, e);
        }

        private void OnReportErrorEvent(object sender, ErrorEventArgs e) {
            this.onReportError?.Invoke(sender, e);
        }

        private void OnPreScanEvent(object sender, PreScanEventArgs e) {
            this.onPreScan?.Invoke(sender, e);
        }

        private void OnArchiveOpenEvent(object sender, OpenArchiveEventArgs e) {
            this.onArchiveOpen?.Invoke(sender, e);
        }

        private void OnReportProgressEvent(object sender, ReportProgressEventArgs e) {
            this.onReportProgress?.Invoke(sender, e);
        }

        private void OnReportContentEvent(object sender, ReportContentEventArgs e) {
            this.onReportContent?.Invoke(sender, e);
        }

        private void OnReportScanDetailsEvent(object sender, ReportScanDetailsEventArgs e) {
            this.onReportScanDetails?.Invoke(sender, e);
        }

        private void OnApcScanEvent(object sender, ApcScanEventArgs e) {
            this.onApcScan?.Invoke(sender, e);
        }
    }
}
