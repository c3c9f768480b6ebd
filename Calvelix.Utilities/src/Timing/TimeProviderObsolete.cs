using System;

namespace Calvelix.Utilities.Timing
{
    public class TimeProviderObsolete : ITimeProvider
    {
        public DateTime Now()
        {
            // Now and Today use the machine's local time zone; the other members are UTC.
            return DateTime.Now;
        }

        public DateTime NowUtc()
        {
            return DateTime.UtcNow;
        }

        public DateTimeOffset NowUtcWithOffset()
        {
            return DateTimeOffset.UtcNow;
        }

        public DateTime Today()
        {
            return DateTime.Today;
        }

        public DateTime UnixStartTime()
        {
            // The returned value has Kind Utc.
            return DateTime.UnixEpoch;
        }
    }
}
