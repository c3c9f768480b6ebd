/*
 * Runs a worker thread that takes file paths from a shared blocking collection and passes each one
 * to the scanner, one at a time, until it takes StopTag. IsScanning reports true while a path is
 * being handled or while the scanner itself reports a scan.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Dalrotia.SavapiNET;

namespace Calvelix.AntivirusLibrary.Scanner
{
    public class ScannerAgent : IDisposable
    {
        /// <summary>
        /// Sentinel path: adding it to the collection ends the worker loop, and it is never
        /// scanned.
        /// </summary>
        public const string StopTag = "STOP#1EC6500B-1D3C-49C1-A5CF-4ED62C4BF78E";

        private readonly BlockingCollection<string> _collection;

        private readonly IScanner _scanner;
        private Thread _scannerThread;
        private bool _scanning;

        public ScannerAgent(BlockingCollection<string> source, IScanner scanner, AutoResetEvent pause)
        {
            _scanner = scanner;
            _collection = source;
        }

        public SavapiOptions Options => _scanner.Options;

        public void Start()
        {
            _scannerThread = new Thread(ScanThreat);
            _scannerThread.Start();
        }

        public void Abort()
        {
            _scanner.AbortScan();
        }

        public bool IsScanning() => _scanning || ((Dalrotia.SavapiNET.Scanner)_scanner).IsScanning();

        public void Dispose()
        {
            // Blocks until the worker takes StopTag, so add the tag to the collection before
            // disposing.
            _scannerThread.Join();
            (_scanner as Dalrotia.SavapiNET.Scanner)?.Dispose();
        }

        private void ScanThreat()
        {
            while (true)
            {
                // Take blocks while the collection is empty.
                string path = _collection.Take();
                try
                {
                    _scanning = true;
                    if (path == StopTag)
                    {
                        return;
                    }
                    _scanner.ScanFile(path);
                }
                finally
                {
                    // Runs even on the stop path or when ScanFile throws, so the flag is always
                    // cleared.
                    _scanning = false;
                }
            }
        }
    }
}
