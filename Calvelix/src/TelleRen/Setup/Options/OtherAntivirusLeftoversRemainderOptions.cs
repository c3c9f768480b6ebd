/*
 * Holds the delay after setup before a notification, converting a fractional hour count to a
 * TimeSpan, so 1.5 gives 90 minutes.
 */
using System;

namespace TelleRen.Setup.Options
{
    public class OtherAntivirusLeftoversRemainderOptions
    {
        public OtherAntivirusLeftoversRemainderOptions(double timeToNotifyAfterSetupInHours)
        {
            TimeToNotifyAfterSetup = TimeSpan.FromHours(timeToNotifyAfterSetupInHours);
        }

        public TimeSpan TimeToNotifyAfterSetup { get; }
    }
}
