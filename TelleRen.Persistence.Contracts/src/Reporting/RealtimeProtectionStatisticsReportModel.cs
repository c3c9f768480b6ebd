/*
 * Mutable report entry pairing a report date with a total count of scanned files.
 */
namespace TelleRen.Persistence.Contracts.Reporting;

public class RealtimeProtectionStatisticsReportModel
{
	public long TotalFilesScanned { get; set; }

	public DateTime ReportDate { get; set; }
}
