/*
 * Counts scanned files one or several at a time, starting from a given report, and produces
 * today's statistics report.
 */
using Calvelix.AntivirusService.RealtimeProtection.Reporting.Reports;

namespace Calvelix.AntivirusService.RealtimeProtection.Reporting
{
    public interface IRealtimeProtectionStatisticsReporter
    {
        RealtimeProtectionStatisticsReport GenerateTodayReport();

        void FileScanned();

        void FileScanned(int count);

        void Initialize(RealtimeProtectionStatisticsReport report);
    }
}
