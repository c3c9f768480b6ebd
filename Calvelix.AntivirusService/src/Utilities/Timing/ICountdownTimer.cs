/*
 * Countdown timer started with an interval in seconds. It raises change events carrying
 * CountdownChanged args and a completion event, and it can be stopped or disposed.
 */
using System;

namespace Calvelix.Utilities.Timing
{
    public delegate void CountdownChangedHandler(object sender, CountdownChanged args);

    public interface ICountdownTimer : IDisposable
    {
        void Start(double intervalInSeconds);

        void Stop();

        event EventHandler OnCompleted;

        event CountdownChangedHandler OnCountdownChange;
    }
}
