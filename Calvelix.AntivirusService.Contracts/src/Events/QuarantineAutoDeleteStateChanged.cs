/*
 * Event giving whether quarantine auto-delete is on and when it started.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Events
{
    public class QuarantineAutoDeleteStateChanged
    {
        public bool IsOn { get; set; }
        public DateTime? StartedAt { get; set; }
    }
}
