/*
 * Runs one scanner on its own thread, taking file paths from a bounded queue shared with the other
 * agents and scanning each one until it takes the stop sentinel. Start must be called before
 * Dispose, because Dispose joins the thread and blocks until this agent has taken a StopTag.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Dalrotia.SavapiNET
{
    /// <summary>
    /// Internal helper class for ScannerPool.
    /// </summary>
    public class ScannerAgent : IDisposable
    {
        /// <summary>
        /// Sentinel that is compared by value with each path taken from the queue; Dispose in the
        /// pool posts one per agent.
        /// </summary>
        public const string StopTag = "STOP#1EC6500B-1D3C-49C1-A5CF-4ED62C4BF78E";

        readonly BlockingCollection<string> _source;
        readonly IScanner _scanner;
        Thread _thread;

        public ScannerAgent(BlockingCollection<string> source, IScanner scanner)
        {
            _scanner = scanner;
            _source = source;
        }

        public void Start()
        {
            _thread = new Thread(new ThreadStart(Run));
            _thread.Start();
        }

        public IScanner Scanner
        {
            get
            {
                return _scanner;
            }
        }

        public void Dispose()
        {
            _thread.Join();

            if (_scanner is Scanner)
                (_scanner as Scanner).Dispose();
        }

        private void Run()
        {
            while (true)
            {
                // Blocks while the queue is empty.
                var filePath = _source.Take();
                if (filePath == StopTag)
                    break;

                _scanner.ScanFile(filePath);
            }
        }
    }

}
