using System;
using System.Linq;

namespace Calvelix.Infrastructure.Networking.NetworkPing.Providers
{
    public static class TimeoutProvider
    {
        private static readonly TimeSpan _defaultTimeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// timeoutsArray must not be null; an empty array yields the five-second default.
        /// </summary>
        public static TimeSpan GetInitialTimeout(TimeSpan[] timeoutsArray)
        {
            if (timeoutsArray.Length == 0)
            {
                return _defaultTimeout;
            }

            return timeoutsArray.First();
        }

        public static TimeSpan GetTimeoutByRetryCount(int retry, TimeSpan[] timeoutsArray)
        {
            if(timeoutsArray.Length == 0)
            {
                return _defaultTimeout;
            }

            // retry is zero-based and must not be negative; past the end, e.g. retry 5 with three
            // waits, the last wait is reused.
            if (timeoutsArray.Length > retry)
            {
                return timeoutsArray[retry];
            }

            return timeoutsArray.Last();
        }
    }
}
