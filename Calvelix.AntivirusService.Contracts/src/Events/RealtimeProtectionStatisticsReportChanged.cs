/*
 * Event holding the total number of files scanned by realtime protection.
 */
namespace Calvelix.AntivirusService.Contracts.Events
{
    public class RealtimeProtectionStatisticsReportChanged
    {
        public int TotalFilesScanned { get; set; }
    }
}
