/*
 * Event record for a scan start: scan type, start time and an optional schedule id, all init-only
 * and not required, so omitted ones keep their defaults.
 */
namespace Calvelix.AntivirusService.Contracts.Scanning.Events;

using Calvelix.AntivirusService.Contracts.Scanning.Models;

public record FileScanStarted
{
    public FileScanStarted()
    {
    }

    protected FileScanStarted(FileScanStarted original)
    {      
        ScanType = original.ScanType;
        StartedAt = original.StartedAt;
        ScheduleId = original.ScheduleId;
    }
    
    public ScanType ScanType { get; init; }
    
    public DateTime StartedAt { get; init; }
    
    public int? ScheduleId { get; init; }
}
