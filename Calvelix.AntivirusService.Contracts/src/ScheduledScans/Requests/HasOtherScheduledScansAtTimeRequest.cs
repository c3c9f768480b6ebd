/*
 * Holds a scheduled scan ID together with a time of day and a set of weekdays.
 */
namespace Calvelix.AntivirusService.Contracts.ScheduledScans.Requests;

public class HasOtherScheduledScansAtTimeRequest
{
    public int ScheduledScanId { get; set; }
    public int Hour { get; set; }
    public int Minute { get; set; }
    public DayOfWeek[] Days { get; set; }
}
