/*
 * Converts statistics reports between the domain report, the persistence model and a change event.
 * MapToPersistence and MapToChangedEvent are extension methods, while MapToReport is called as a
 * plain static method.
 */
using Calvelix.AntivirusService.Features.RealtimeProtection.Events;
using Calvelix.AntivirusService.Features.RealtimeProtection.Reporting.Reports;
using PersistenceModel = TelleRen.Persistence.Contracts.Reporting.RealtimeProtectionStatisticsReportModel;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Mappers;

public static class ReportMappers
{
    public static PersistenceModel MapToPersistence(this RealtimeProtectionStatisticsReport report)
    {
        // Only the files-scanned total and the report date are copied, in both directions.
        return new PersistenceModel
        {
            TotalFilesScanned = report.TotalFilesScanned,
            ReportDate = report.ReportDate
        };
    }

    public static RealtimeProtectionStatisticsReport MapToReport(PersistenceModel report)
    {
        return new RealtimeProtectionStatisticsReport
        {
            TotalFilesScanned = report.TotalFilesScanned,
            ReportDate = report.ReportDate
        };
    }

    public static RealtimeProtectionStatisticsReportChanged MapToChangedEvent(this RealtimeProtectionStatisticsReport report)
    {
        // The long total is cast to int before it is passed to the event's positional constructor.
        return new RealtimeProtectionStatisticsReportChanged((int)report.TotalFilesScanned);
    }
}
