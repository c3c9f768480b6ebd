/*
 * Has the same fields as CreateScheduledScanRequest plus a ScheduledScanId, and Hour and Minute
 * are plain ints that nothing here range-checks.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Contracts.ScheduledScans.Requests;

public class UpdateScheduledScanRequest
{
    public int ScheduledScanId { get; set; }
    public ScanType Type { get; set; }
    public DayOfWeek[] Days { get; set; }
    public int Hour { get; set; }
    public int Minute { get; set; }
}
