/*
 * Holds an on/off flag and an optional start time, which stays null until set.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Quarantine.Events;

public class QuarantineAutoDeleteStateChanged
{
    public bool IsOn { get; set; }

    public DateTime? StartedAt { get; set; }
}
