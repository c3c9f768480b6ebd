/*
 * Hour and minute of a scheduled time, compared by value in both equality and hashing.
 */
using System;

namespace Calvelix.Domain.Antivirus
{
    public class ScheduledTime : IEquatable<ScheduledTime>
    {
        public int Hour { get; set; }
        public int Minute { get; set; }

        public bool Equals(ScheduledTime? other) => 
            other != null && Hour == other.Hour && Minute == other.Minute;

        public override bool Equals(object? obj) => 
            Equals(obj as ScheduledTime);

        public override int GetHashCode()
        {
            unchecked
            {
                // For 2:30 this gives (2 * 397) ^ 30 = 794 ^ 30 = 772.
                return (Hour * 397) ^ Minute;
            }
        }
    }
}
