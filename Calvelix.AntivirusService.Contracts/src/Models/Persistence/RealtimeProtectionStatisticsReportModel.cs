/*
 * Stored count of realtime-scanned files together with the report's date.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Models.Persistence
{
    public class RealtimeProtectionStatisticsReportModel
    {
        public int TotalFilesScanned { get; set; }
        public DateTime ReportDate { get; set; }
    }
}
