/*
 * Base for the timers. It wraps a System.Timers.Timer, passes each tick to the subclass's
 * OnElapsed and records when each tick happened, so the time until the next one can be reported.
 * Subclasses share a cancellation token that Stop cancels. Pause only halts ticking and leaves the
 * token uncancelled, so Start can resume.
 */
using System;
using System.Timers;
using Calvelix.Utilities.Timing;
using NLog;
using System.Threading;
using Timer = System.Timers.Timer;

namespace Calvelix.Utilities.Scheduling.Timers
{
    public abstract class TimerBase : IDisposable, ITimer
    {
        private readonly ITimeProvider _timeProvider;
        private readonly CancellationTokenSource _cancellationTokenSource;
        private DateTime _lastElapsed;

        protected TimerBase(TimeSpan interval, bool autoReset, ITimeProvider timeProvider)
        {
            _timeProvider = timeProvider;
            _cancellationTokenSource = new CancellationTokenSource();
            // Starts at construction time, so before the first tick the countdown is measured from
            // here, not from Start.
            _lastElapsed = _timeProvider.NowUtc();

            Timer = new Timer
            {
                Interval = interval.TotalMilliseconds,
                AutoReset = autoReset
            };

            // OnElapsed is attached first, so on each tick the subclass handler is invoked before
            // the timestamp is updated.
            Timer.Elapsed += OnElapsed;
            Timer.Elapsed += OnElapsedSetLastTimeElapsed;
        }

        protected Timer Timer { get; }

        protected CancellationToken CancellationToken => _cancellationTokenSource.Token;

        public void Dispose()
        {
            UnsubscribeFromEvents();
            Timer?.Dispose();
        }

        public bool IsRunning => Timer.Enabled;

        public void Start()
        {
            BeforeStart();
            Timer.Start();
        }

        public void Pause()
        {
            Timer.Stop();
        }

        /// <summary>
        /// Stop is final: the token is cancelled and the timer disposed, whereas Pause only stops
        /// ticking.
        /// </summary>
        public void Stop()
        {
            _cancellationTokenSource?.Cancel();
            Timer.Stop();
            Timer.Elapsed -= OnElapsed;
            Timer.Dispose();
        }

        /// <summary>
        /// Time left is the last tick plus the current interval minus now, clamped at zero; e.g.
        /// with a 60s interval and the last tick 20s ago it returns 40s. It reads Timer.Interval,
        /// so it reflects an interval a subclass has shortened.
        /// </summary>
        public TimeSpan GetTimeUntilNextElapse()
        {
            var timeout = (_lastElapsed - _timeProvider.NowUtc()).Add(TimeSpan.FromMilliseconds(Timer.Interval));
            return timeout > TimeSpan.Zero ? timeout : TimeSpan.Zero;
        }

        /// <summary>
        /// Hook for subclasses, run on each Start call before the timer starts.
        /// </summary>
        protected virtual void BeforeStart()
        {
        }

        protected abstract void OnElapsed(object sender, ElapsedEventArgs e);

        private void OnElapsedSetLastTimeElapsed(object sender, ElapsedEventArgs e)
        {
            _lastElapsed = _timeProvider.NowUtc();
        }

        private void UnsubscribeFromEvents()
        {
            if (Timer == null)
                return;

            Timer.Elapsed -= OnElapsed;
            Timer.Elapsed -= OnElapsedSetLastTimeElapsed;
        }
    }
}
