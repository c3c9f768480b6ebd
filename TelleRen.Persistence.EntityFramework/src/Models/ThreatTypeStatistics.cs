namespace TelleRen.Persistence.EntityFramework.Models
{
    /// <summary>
    /// One row of a scan's threat count grouped by threat type.
    /// </summary>
    public class ThreatTypeStatistics
    {
        public string ThreatType { get; set; }

        public int Count { get; set; }
    }
}
