/*
 * Quarantine auto-delete state: whether it is on, how long threats are kept, and when it started.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Models
{
    public class QuarantineDetails
    {
        public bool IsAutoDeleteOn { get; set; }
        public TimeSpan ThreatRetentionPeriod { get; set; }
        public DateTime? AutoDeleteStartedAt { get; set; }
    }
}
