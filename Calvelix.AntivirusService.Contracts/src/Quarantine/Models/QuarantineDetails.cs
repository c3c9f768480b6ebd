/*
 * Holds an auto-delete flag, a retention TimeSpan and an optional start time, with no behavior.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Quarantine.Models;

public class QuarantineDetails
{
    public bool IsAutoDeleteOn { get; set; }
    public TimeSpan ThreatRetentionPeriod { get; set; }
    public DateTime? AutoDeleteStartedAt { get; set; }
}
