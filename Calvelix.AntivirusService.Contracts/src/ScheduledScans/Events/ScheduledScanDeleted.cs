/*
 * Carries only the ScanType of a deleted scheduled scan.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Contracts.ScheduledScans.Events;

public class ScheduledScanDeleted
{
    public ScanType Type { get; set; }
}
