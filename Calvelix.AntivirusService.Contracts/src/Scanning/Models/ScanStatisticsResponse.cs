/*
 * Threat totals for one scan; TotalThreatsByType has no initializer, so it is null until assigned.
 */
namespace Calvelix.AntivirusService.Contracts.Scanning.Models;

public class ScanStatisticsResponse
{
    public int ScanId { get; set; }
    public int TotalThreatsFound { get; set; }
    public Dictionary<string, int> TotalThreatsByType { get; set; }
}
