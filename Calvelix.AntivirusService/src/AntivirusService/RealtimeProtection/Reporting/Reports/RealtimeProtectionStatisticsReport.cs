/*
 * Pairs a count of scanned files with the date the report refers to; both are set once in the
 * constructor and only read afterwards.
 */
using System;

namespace Calvelix.AntivirusService.RealtimeProtection.Reporting.Reports
{
    public class RealtimeProtectionStatisticsReport
    {
        private readonly int _totalFilesScanned;
        private readonly DateTime _reportDate;

        public RealtimeProtectionStatisticsReport(int totalFilesScanned, DateTime reportDate)
        {
            _totalFilesScanned = totalFilesScanned;
            _reportDate = reportDate;
        }

        public int TotalFilesScanned => _totalFilesScanned;

        public DateTime ReportDate => _reportDate;
    }
}
