/*
 * Mutable description of a recurring scan: its type, weekdays, time of day and an optional delay.
 * Equality compares type, days in order and time. It ignores Id and DelayedUntil, so schedules
 * that differ only in those count as equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Antivirus
{
    public class ScheduledScan : IEquatable<ScheduledScan>
    {
        public int Id { get; set; }
        public ScanType Type { get; set; }
        public ICollection<DayOfWeek> Days { get; set; }
        public ScheduledTime Time { get; set; }
        public DateTime? DelayedUntil { get; set; }

        public bool Equals(ScheduledScan? other) => 
            other != null &&
            Type == other.Type && 
            Days.SequenceEqual(other.Days) && 
            Time.Equals(other.Time);

        public override bool Equals(object? obj) => 
            obj is ScheduledScan other && Equals(other);

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (int) Type;
                // Days are folded in order, so {Monday, Friday} and {Friday, Monday} hash
                // differently, which matches SequenceEqual.
                hashCode = (hashCode * 397) ^ (Days != null ? Days.Aggregate(17, (h, d) => unchecked(h * 31 + (int) d)) : 0);
                hashCode = (hashCode * 397) ^ (Time != null ? Time.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
