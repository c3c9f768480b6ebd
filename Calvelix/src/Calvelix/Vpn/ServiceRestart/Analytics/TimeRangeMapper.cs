/*
 * Converts an elapsed time into a fixed text bucket for analytics, so that exact durations group
 * into a small set of labels. Each bucket includes its lower bound and excludes its upper bound.
 */
using System.ComponentModel;

namespace Calvelix.Vpn.ServiceRestart.Analytics
{
    /// <summary>
    /// The labels are fixed analytics values, so they must not be translated.
    /// </summary>
    [Localizable(false)]
    public static class TimeRangeMapper
    {
        /// <summary>
        /// Checks run from the smallest bucket upward, and the first match returns. For example, 90
        /// seconds fails every check below 60, passes 60 ≤ 90 &lt; 120 and returns "1m-2m". Exactly
        /// 120 seconds falls into "2m-5m".
        /// </summary>
        public static string ToTimeSinceStartTimeRange(TimeSpan time)
        {
            double seconds = time.TotalSeconds;

            if (seconds >= 0 && seconds < 0.5)
            {
                return "0s-0.5s";
            }
            if (seconds >= 0.5 && seconds < 1) 
            {
                return "0.5s-1s";
            }
            if (seconds >= 1 && seconds < 2)
            {
                return "1s-2s";
            }
            if (seconds >= 2 && seconds < 5)
            {
                return "2s-5s";
            }
            if (seconds >= 5 && seconds < 10)
            {
                return "5s-10s";
            }
            if (seconds >= 10 && seconds < 15)
            {
                return "10s-15s";
            }
            if (seconds >= 15 && seconds < 30)
            {
                return "15s-30s";
            }
            if (seconds >= 30 && seconds < 60)
            {
                return "30s-60s";
            }
            if (seconds >= 60 && seconds < 120)
            {
                return "1m-2m";
            }
            if (seconds >= 120 && seconds < 300)
            {
                return "2m-5m";
            }
            if (seconds >= 300 && seconds < 600)
            {
                return "5m-10m";
            }
            if (seconds >= 600 && seconds < 1200)
            {
                return "10m-20m";
            }
            if (seconds >= 1200 && seconds < 2400)
            {
                return "20m-40m";
            }
            if (seconds >= 2400 && seconds < 3600)
            {
                return "40m-60m";
            }
            if (seconds >= 3600 && seconds < 7200)
            {
                return "60m-120m";
            }
            // Anything from two hours up lands here, so no upper bound is needed.
            if (seconds >= 7200)
            {
                return ">120m";
            }
            // Negative spans pass none of the earlier checks, because each range starts at zero or
            // above.
            if (seconds < 0)
            {
                return "<0s";
            }
            // Reached only when a value fails every comparison above.
            return ">120m";
        }
    }
}
