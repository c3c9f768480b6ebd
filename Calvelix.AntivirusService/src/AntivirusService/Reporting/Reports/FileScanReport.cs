/*
 * Sums up every scan of one file into a scan count and a total scan time, both computed once in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Reporting.Reports
{
    public class FileScanReport
    {
        private readonly string _filePath;
        private readonly int _totalTimesScanned;
        private readonly TimeSpan _totalTimeSpentScanning;

        public FileScanReport(string filePath, IEnumerable<ScanDetails> scanDetails)
        {
            _filePath = filePath;
            // Materializing the sequence once lets the count and the sum share a single
            // enumeration.
            var scanDetailsArray = scanDetails.ToArray();
            _totalTimesScanned = scanDetailsArray.Length;
            // A scan with no recorded TimeSpent still adds to the count but adds zero time. For
            // example, 2s, null and 3s give 3 scans and 5s.
            _totalTimeSpentScanning = scanDetailsArray
                .Select(r => r.TimeSpent)
                .Select(s => s ?? TimeSpan.Zero)
                .SumTime();
        }

        public string FilePath => _filePath;

        public int TotalTimesScanned => _totalTimesScanned;

        public TimeSpan TotalTimeWasScanning => _totalTimeSpentScanning;
    }
}
