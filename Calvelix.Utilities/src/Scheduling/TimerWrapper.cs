/*
 * Runs recurring work on a System.Timers.Timer. Subclasses implement OnElapsed, can hook
 * BeforeStart, and should check CancellationToken. On each tick OnElapsed runs first and then the
 * tick time is recorded through the injected time provider; GetTimeUntilNextElapse reads that
 * time. Pause only stops the timer, but Stop cancels the token and disposes the timer.
 */
using System;
using System.Threading;
using System.Timers;
using Calvelix.Utilities.Timing;
using Timer = System.Timers.Timer;

namespace Calvelix.Utilities.Scheduling;

public abstract class TimerWrapper : IDisposable
{
    private readonly CancellationTokenSource _cancellationTokenSource;
    private readonly ITimeProvider _timeProvider;
    private DateTime _lastElapsed;

    protected TimerWrapper(TimeSpan interval, bool autoReset, ITimeProvider timeProvider)
    {
        _timeProvider = timeProvider;
        _cancellationTokenSource = new CancellationTokenSource();
        // This seeds the baseline with the construction time, not the Start time, so any estimate
        // taken before the first tick counts from construction.
        _lastElapsed = _timeProvider.NowUtc();
        Timer = new Timer
        {
            Interval = interval.TotalMilliseconds,
            AutoReset = autoReset
        };
        Timer.Elapsed += OnElapsed;
        // Handlers run in the order they were subscribed, so the tick time is recorded after
        // OnElapsed returns.
        Timer.Elapsed += OnElapsedSetLastTimeElapsed;
    }

    protected Timer Timer { get; }

    /// <summary>
    /// This is false after both Pause and Stop.
    /// </summary>
    public bool IsRunning => Timer.Enabled;

    protected CancellationToken CancellationToken => _cancellationTokenSource.Token;

    public void Dispose()
    {
        UnsubscribeFromEvents();
        Timer?.Dispose();
    }

    public void Start()
    {
        BeforeStart();

        Timer.Start();
    }

    public void Pause()
    {
        Timer.Stop();
    }

    public void Stop()
    {
        _cancellationTokenSource?.Cancel();

        Timer.Stop();
        // Only OnElapsed is removed here. Dispose removes both handlers later.
        Timer.Elapsed -= OnElapsed;
        Timer.Dispose();
    }

    public TimeSpan GetTimeUntilNextElapse()
    {
        // For example, with a 10 s interval and the last tick 4 s ago, the result is -4 s + 10 s =
        // 6 s. An overdue tick is clamped to zero.
        var timeSpan = (_lastElapsed - _timeProvider.NowUtc()).Add(TimeSpan.FromMilliseconds(Timer.Interval));
        return timeSpan > TimeSpan.Zero ? timeSpan : TimeSpan.Zero;
    }

    protected abstract void OnElapsed(object sender, ElapsedEventArgs e);

    protected virtual void BeforeStart()
    {
    }

    private void OnElapsedSetLastTimeElapsed(object sender, ElapsedEventArgs e)
    {
        _lastElapsed = _timeProvider.NowUtc();
    }

    private void UnsubscribeFromEvents()
    {
        if (Timer == null) return;

        Timer.Elapsed -= OnElapsed;
        Timer.Elapsed -= OnElapsedSetLastTimeElapsed;
    }
}
