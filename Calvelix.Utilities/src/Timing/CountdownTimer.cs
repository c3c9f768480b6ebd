using System;
using System.Threading;

namespace Calvelix.Utilities.Timing;

/// <summary>
/// Counts down from the given number of seconds: every second it reports the seconds left, and at
/// zero it stops and raises OnCompleted. Starting again replaces the running countdown.
/// </summary>
public class CountdownTimer : ICountdownTimer
{
    private static readonly TimeSpan TickInterval = TimeSpan.FromSeconds(1);

    private readonly ITimeProvider _timeProvider;
    private readonly object _lock = new();
    private Timer? _timer;
    private DateTime _endUtc;

    public CountdownTimer(ITimeProvider timeProvider)
    {
        _timeProvider = timeProvider;
    }

    public event EventHandler OnCompleted;

    public event CountdownChangedHandler OnCountdownChange;

    public void Start(double intervalInSeconds)
    {
        lock (_lock)
        {
            // The old timer is disposed first, so two timers never tick into one countdown.
            StopTimer();
            _endUtc = _timeProvider.NowUtc().AddSeconds(intervalInSeconds);
            // The first report comes one second after Start, not at once. A zero or negative
            // interval completes on that first tick.
            _timer = new Timer(_ => Tick(), null, TickInterval, TickInterval);
        }
    }

    public void Stop()
    {
        lock (_lock)
        {
            StopTimer();
        }
    }

    /// <summary>
    /// Dispose only stops the countdown; Start works again afterwards.
    /// </summary>
    public void Dispose() => Stop();

    private void Tick()
    {
        double secondsLeft;
        lock (_lock)
        {
            // A tick queued before Stop sees no timer and raises nothing.
            if (_timer == null)
                return;

            // The clamp keeps a late tick from reporting negative seconds.
            secondsLeft = Math.Max(0, (_endUtc - _timeProvider.NowUtc()).TotalSeconds);
            if (secondsLeft <= 0)
                StopTimer();
        }

        // The events are raised after the lock is released, so handlers run without holding it.
        if (secondsLeft > 0)
            OnCountdownChange?.Invoke(this, new CountdownChanged(secondsLeft));
        else
            OnCompleted?.Invoke(this, EventArgs.Empty);
    }

    private void StopTimer()
    {
        _timer?.Dispose();
        _timer = null;
    }
}
