/*
 * Holds a performance report whose summary values are computed once in the constructor from the
 * per-directory scan reports and then only read. Totals add files and scanning time over all
 * directories, the directory list is re-sorted longest first, and the file list keeps the 100
 * longest-scanned files. The scan tree roots are stored as passed in, not derived from the
 * directory reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calvelix.AntivirusService.Reporting.Reports;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.RealtimeProtection.Reporting.Reports
{
    public class RealtimeProtectionPerformanceReport
    {
        private readonly int _totalFilesScanned;
        private readonly TimeSpan _totalTimeWasScanning;
        private readonly IReadOnlyCollection<DirectoryScanReport> _directoryReports;
        private readonly IReadOnlyCollection<FileScanReport> _longestScannedFilesReports;
        private readonly ScanTreeNodeReport[] _treeReports;

        public RealtimeProtectionPerformanceReport(DirectoryScanReport[] directoryReports, ScanTreeNodeReport[] treeReports)
        {
            _treeReports = treeReports;
            _totalFilesScanned = directoryReports.Sum(report => report.TotalFilesScanned);
            _totalTimeWasScanning = directoryReports.Select(report => report.TotalTimeScanned).SumTime();
            _directoryReports = directoryReports
                .OrderByDescending(report => report.TotalTimeScanned)
                .ToArray();
            // Files from all directories are merged before sorting, so the top 100 is taken across
            // every directory; with fewer files, Take returns them all.
            _longestScannedFilesReports = directoryReports
                .SelectMany(x => x.FileReports)
                .OrderByDescending(x => x.TotalTimeWasScanning)
                .Take(100)
                .ToArray();
        }

        public int TotalFilesScanned => _totalFilesScanned;

        public TimeSpan TotalTimeWasScanning => _totalTimeWasScanning;

        public IReadOnlyCollection<DirectoryScanReport> DirectoryReports => _directoryReports;

        public IReadOnlyCollection<FileScanReport> TopLongestScannedFiles => _longestScannedFilesReports;

        public ScanTreeNodeReport[] TreeReports => _treeReports;
    }
}
