/*
 * Converts the real-time protection statistics report to and from its persistence model, copying
 * the scanned-file total and the report date field by field, and builds a change event from a
 * report.
 */
using Calvelix.AntivirusService.Contracts.Models.Persistence;
using Calvelix.AntivirusService.RealtimeProtection.Events;
using Calvelix.AntivirusService.RealtimeProtection.Reporting.Reports;

namespace Calvelix.AntivirusService.RealtimeProtection.Mappers;

public static class ReportMappers
{
    public static RealtimeProtectionStatisticsReportModel MapToPersistence(RealtimeProtectionStatisticsReport report)
    {
        return new RealtimeProtectionStatisticsReportModel
        {
            TotalFilesScanned = report.TotalFilesScanned,
            ReportDate = report.ReportDate,
        };
    }

    public static RealtimeProtectionStatisticsReport MapToReport(RealtimeProtectionStatisticsReportModel report)
    {
        // The report is rebuilt through its constructor, with the total passed first and the date
        // second.
        return new RealtimeProtectionStatisticsReport(report.TotalFilesScanned, report.ReportDate);
    }

    public static RealtimeProtectionStatisticsReportChanged MapToChangedEvent(RealtimeProtectionStatisticsReport report)
    {
        // The change event carries only the scanned-file total; the report date is dropped.
        return new RealtimeProtectionStatisticsReportChanged(report.TotalFilesScanned);
    }
}
