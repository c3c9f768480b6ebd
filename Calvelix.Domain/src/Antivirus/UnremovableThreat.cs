/*
 * Read-only record of a threat's name and when it was last reported, both set in the constructor.
 */
using System;

namespace Calvelix.Domain.Antivirus
{
    public class UnremovableThreat
    {
        public UnremovableThreat(string name, DateTime lastTimeReported)
        {
            Name = name;
            LastTimeReported = lastTimeReported;
        }
        
        public string Name { get; }
        public DateTime LastTimeReported { get; }
    }
}
