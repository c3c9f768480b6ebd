/*
 * Holds one immutable TimeSpan for unremovable-threat reappearance, which is set only through the
 * constructor.
 */
using System;

namespace Calvelix.AntivirusService.Quarantine.Options
{
    public class ThreatOptions
    {
        public ThreatOptions(TimeSpan unremovableThreatReappearInterval)
        {
            UnremovableThreatReappearInterval = unremovableThreatReappearInterval;
        }

        public TimeSpan UnremovableThreatReappearInterval { get; }
    }
}
