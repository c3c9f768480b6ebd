/*
 * Describes one found threat: its ID, name, path, kind as a string, scan type, found time, size in
 * bytes and scheduled-scan flag.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Contracts.Threats.Events;

public class ThreatAdded
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Path { get; set; }
    public string Type { get; set; }
    public ScanType ScanType { get; set; }
    public DateTime FoundTime { get; set; }
    public long SizeInBytes { get; set; }
    public bool IsScheduledScan { get; set; }
}
