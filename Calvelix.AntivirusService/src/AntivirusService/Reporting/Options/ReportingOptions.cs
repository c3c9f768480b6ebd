/*
 * Holds the reporting configuration as values fixed by the constructor and exposed read-only, so
 * it cannot change after it is built. It covers realtime protection performance reporting, the
 * interval between its statistics reports, and the directory reports are written to.
 */
using System;

namespace Calvelix.AntivirusService.Reporting.Options
{
    public class ReportingOptions
    {
        private readonly bool _shouldReportRealtimeProtectionPerformance;
        private readonly string _reportsDirectory;
        private readonly TimeSpan _realtimeProtectionStatisticsReportInterval;

        public ReportingOptions(
            bool shouldReportRealtimeProtectionPerformance,
            string reportsDirectory,
            TimeSpan realtimeProtectionStatisticsReportInterval)
        {
            _shouldReportRealtimeProtectionPerformance = shouldReportRealtimeProtectionPerformance;
            _reportsDirectory = reportsDirectory;
            // Nothing is checked here, so a zero interval or an empty directory is stored as
            // given.
            _realtimeProtectionStatisticsReportInterval = realtimeProtectionStatisticsReportInterval;
        }

        public bool ShouldReportRealtimeProtectionPerformance => _shouldReportRealtimeProtectionPerformance;

        public string ReportsDirectory => _reportsDirectory;

        public TimeSpan RealtimeProtectionStatisticsReportInterval => _realtimeProtectionStatisticsReportInterval;
    }
}
