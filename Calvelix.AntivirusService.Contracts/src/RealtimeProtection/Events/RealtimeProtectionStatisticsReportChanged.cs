/*
 * Event payload carrying a single int total of files scanned.
 */
namespace Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;

public class RealtimeProtectionStatisticsReportChanged
{
    public int TotalFilesScanned { get; set; }
}
