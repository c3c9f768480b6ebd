using System;
using System.Threading;
using TelleRen.Core.Contracts.Scanning.Models;

namespace TelleRen.Core.Scanning
{
    /// <summary>
    /// Holds one scan's command, timing and scanned-file count, and tracks whether the scan is
    /// starting, in progress or finished.
    /// </summary>
    public class ScanState
    {
        private bool _isStarting = false;
        private bool _isInProgress = false;
        private long _filesScannedCount = 0;
        
        private readonly StartScanCommand _command;
        private readonly DateTime _startedAt;
        
        public ScanState(StartScanCommand command, DateTime startedAt)
        {
            _command = command;
            _startedAt = startedAt;
        }
        
        public StartScanCommand Command => _command;
        public DateTime StartedAt => _startedAt;
        public DateTime? FinishedAt { get; private set; }
        /// <summary>
        /// Null until UpdateToFinished sets FinishedAt, because lifted subtraction with a null
        /// operand gives null; started at T and finished at T plus 30 s gives 30 s.
        /// </summary>
        public TimeSpan? PassedTime => FinishedAt - StartedAt;
        public bool IsScanning => _isStarting || _isInProgress;

        public void UpdateToStarting()
        {
            _isStarting = true;    
        }

        public void UpdateToInProgress()
        {
            _isInProgress = true;
            // Starting is cleared here, but IsScanning stays true through the in-progress flag.
            _isStarting = false;
        }

        public void UpdateToFinished(DateTime finishedAt)
        {
            FinishedAt = finishedAt;
            _isInProgress = false;
            _isStarting = false;
        }

        /// <summary>
        /// How many files the engine listed for this scan; null until it has counted them.
        /// </summary>
        public ulong? FilesToScanCount { get; private set; }

        public void UpdateFilesToScanCount(ulong count)
        {
            FilesToScanCount = count;
        }

        public long IncrementFilesScannedCount()
        {
            // Interlocked keeps concurrent increments from being lost and returns the new count.
            return Interlocked.Increment(ref _filesScannedCount);
        }
    }
}
