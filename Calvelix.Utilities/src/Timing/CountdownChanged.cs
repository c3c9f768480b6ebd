/*
 * Event data carrying the remaining countdown time in seconds, which may be fractional.
 */
using System;

namespace Calvelix.Utilities.Timing
{
    public class CountdownChanged : EventArgs
    {
        public CountdownChanged(double secondsLeft)
        {
            SecondsLeft = secondsLeft;
        }

        public double SecondsLeft { get; }
    }
}
