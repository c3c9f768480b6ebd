/*
 * Runs an action on every tick until a total time is used up. It then stops, runs the action once
 * more with the total, and runs the optional final action. Elapsed time counts whole intervals,
 * not clock time, and the last interval is shortened so the final tick lands on the total.
 */
using System;
using System.Timers;
using System.Threading.Tasks;
using Calvelix.Utilities.Timing;
using NLog;

namespace Calvelix.Utilities.Scheduling.Timers
{
    public sealed class RepeatedExecutionTimer : TimerBase
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        
        private readonly Func<TimeSpan, System.Threading.CancellationToken, Task> _action;
        private readonly Func<Task> _finalAction;
        private readonly TimeSpan _totalTime;
        private readonly TimeSpan _interval;

        private TimeSpan _elapsedTime;

        public RepeatedExecutionTimer(
            TimeSpan interval,
            TimeSpan totalTime,
            Func<TimeSpan, System.Threading.CancellationToken, Task> action,
            ITimeProvider timeProvider,
            Func<Task> finalAction = null)
            : base(interval, true, timeProvider)
        {
            _interval = interval;
            _action = action;
            _finalAction = finalAction;
            _totalTime = totalTime;
        }

        /// <summary>
        /// Example with interval 10s and total 25s: the first tick gives elapsed=10s, the interval
        /// stays 10s, action(10s). The second gives elapsed=20s, the interval is cut to 5s,
        /// action(20s). The third gives elapsed=30s ≥ 25s, so the timer stops, then action(25s) and
        /// the final action run. Exceptions are logged here because an async void handler has no
        /// caller to receive them.
        /// </summary>
        protected override async void OnElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                _elapsedTime = _elapsedTime.Add(_interval);

                if (_elapsedTime >= _totalTime)
                {
                    // Stop comes before the last action so no further tick can fire while it runs;
                    // it also cancels the timer's token, so the last call gets an uncancelled one.
                    Stop();
                    await _action(_totalTime, System.Threading.CancellationToken.None);
                    if (_finalAction != null)
                        await _finalAction();
                    return;
                }

                var remainingTime = _totalTime - _elapsedTime;
                // Setting Interval on a running timer restarts its countdown from now.
                Timer.Interval = Math.Min(_interval.TotalMilliseconds, remainingTime.TotalMilliseconds);
                await _action(_elapsedTime, CancellationToken);
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Failed to execute scheduled action");
            }
        }
    }
}
