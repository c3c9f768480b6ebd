/*
 * Countdown timer started with an interval in seconds; it raises OnCountdownChange updates and
 * OnCompleted at the end.
 */
using System;

namespace Calvelix.Utilities.Timing;

public interface ICountdownTimer : IDisposable
{
    public event EventHandler OnCompleted;

    public event CountdownChangedHandler OnCountdownChange;

    public void Start(double intervalInSeconds);

    public void Stop();
}
