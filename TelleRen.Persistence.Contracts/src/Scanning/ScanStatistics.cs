/*
 * Threat totals for one scan, overall and keyed by threat type string.
 */
namespace TelleRen.Persistence.Contracts.Scanning;

public class ScanStatistics
{
    public int ScanId { get; set; }

    public int TotalThreatsFound { get; set; }

    public Dictionary<string, int> TotalThreatsByType { get; set; }
}
