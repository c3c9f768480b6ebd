/*
 * Carries the scan type, weekdays and time of day for a new scheduled scan.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Contracts.ScheduledScans.Requests;

public class CreateScheduledScanRequest
{
    public ScanType Type { get; set; }
    public DayOfWeek[] Days { get; set; }
    public int Hour { get; set; }
    public int Minute { get; set; }
}
