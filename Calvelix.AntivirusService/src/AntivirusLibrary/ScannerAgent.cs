/*
 * Runs a worker thread that takes file paths one at a time from a shared blocking queue and hands
 * each to the scanner, until the StopTag string is dequeued. Pause aborts the scan in progress and
 * sets a flag. The worker then waits on the shared AutoResetEvent before its next scan, so
 * resuming needs Continue and also a signal on that event.
 */
using System;
using System.Collections.Concurrent;
using Dalrotia.SavapiNET;
using System.Threading;
using NLog;

namespace Calvelix.AntivirusLibrary
{
    public class ScannerAgent : IDisposable
    {
        #region Fields

        private readonly BlockingCollection<string> source;
        private readonly IScanner scanner;
        private Thread backgroundThread;
        private readonly AutoResetEvent pause;
        private bool shouldPause = false;

        /// <summary>
        /// Queueing this value ends the worker loop.
        /// </summary>
        public const string StopTag = "STOP#1EC6500B-1D3C-49C1-A5CF-4ED62C4BF78E";

        #endregion

        #region Constructor

        public ScannerAgent(BlockingCollection<string> source, IScanner scanner, AutoResetEvent pause)
        {
            this.scanner = scanner;
            this.pause = pause;
            this.source = source;
        }

        #endregion

        #region Public members

        public void Start()
        {
            backgroundThread = new Thread(JobRunner);
            backgroundThread.Start();
        }

        public void Pause() 
        {
            scanner.AbortScan();
            shouldPause = true;
        }

        public void Continue()
        {
            shouldPause = false;
        }

        public IScanner Scanner => scanner;

        public void Dispose()
        {
            if (backgroundThread != null)
            {
                // Blocks until JobRunner returns, which happens once StopTag is taken, so the tag
                // must be queued before disposing.
                backgroundThread.Join();
            }

            // True only when the scanner is the concrete Scanner type.
            if ((scanner as Scanner) is IDisposable)
            {
                ((Scanner)scanner).Dispose();
            }
        }

        #endregion

        #region Helpers

        private void JobRunner()
        {
            while (true)
            {
                // Take blocks while the queue is empty.
                var job = source.Take();

                if (job == StopTag)
                    break;

                if (shouldPause)
                {
                    // The path already taken is kept across the wait and scanned afterwards, so
                    // pausing drops no job.
                    pause.WaitOne();
                }

                scanner.ScanFile(job);
            }
        }

        #endregion
    }
}
