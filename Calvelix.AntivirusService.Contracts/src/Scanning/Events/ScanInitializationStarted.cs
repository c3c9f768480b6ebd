/*
 * Event record for a scan beginning initialization; no member is required, so an omitted ScanId
 * stays 0 and ScheduleId stays null.
 */
namespace Calvelix.AntivirusService.Contracts.Scanning.Events;

using Calvelix.AntivirusService.Contracts.Scanning.Models;

public record ScanInitializationStarted
{
    public ScanInitializationStarted()
    {
    }
    
    /// <summary>
    /// Copies all five properties for with-expressions; a new property needs a line here too.
    /// </summary>
    protected ScanInitializationStarted(ScanInitializationStarted original)
    {      
        ScanType = original.ScanType;
        ScheduleId = original.ScheduleId;
        IsMissedSchedule = original.IsMissedSchedule;
        ScanId = original.ScanId;
        StartedAt = original.StartedAt;
    }
 
    public ScanType ScanType { get; init; }
    
    public int? ScheduleId { get; init; }
    
    public bool IsMissedSchedule { get; init; }
    
    public int ScanId { get; init; }
    
    public DateTime StartedAt { get; init; }
}
