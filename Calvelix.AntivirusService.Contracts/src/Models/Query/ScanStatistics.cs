/*
 * Threat totals for one scan, given overall and in a dictionary keyed by threat type string.
 */
using System.Collections.Generic;

namespace Calvelix.AntivirusService.Contracts.Models.Query
{
    public class ScanStatistics
    {
        public int ScanId { get; set; }
        public int TotalThreatsFound { get; set; }
        public Dictionary<string, int> TotalThreatsByType { get; set; }
    }
}
