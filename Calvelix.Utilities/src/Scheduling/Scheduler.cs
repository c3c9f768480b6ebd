/*
 * Runs callbacks on two independent tracks: a repeating timer made by the injected factory, and
 * one delayed one-shot action on its own System.Timers.Timer. Public calls touching either track
 * share one lock, and starting a new job of either kind first stops the previous one, so at most
 * one of each exists; Stop clears both.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Utilities.Scheduling.Factories;

namespace Calvelix.Utilities.Scheduling
{
    public class Scheduler : IScheduler
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Guards _action and _timer; the one-shot's Elapsed handler runs outside it.
        /// </summary>
        private readonly object _locker = new object();

        /// <summary>
        /// Left pointing at a fired action until replaced or cleared by CancelAction.
        /// </summary>
        private QueuedAction _action;

        private readonly ITimerFactory _timerFactory;

        /// <summary>
        /// The timer of the repeated executions; ExecuteAfter keeps its own queued action.
        /// </summary>
        private Timers.ITimer _timer;

        public Scheduler(ITimerFactory timerFactory)
        {
            _timerFactory = timerFactory;
        }

        /// <summary>
        /// Replaces any repeated execution; the action gets the time counted so far.
        /// </summary>
        public void ExecuteRepeatedly(TimeSpan interval, TimeSpan totalTime, Func<TimeSpan, Task> action, Func<Task>? finalAction = null)
        {
            // The factory's callback takes a second argument, which this overload drops.
            ReplaceTimer(_timerFactory.CreateRepeatedExecutionTimer(interval, totalTime, (elapsed, _) => action(elapsed), finalAction));
        }

        public void ExecuteRepeatedly(TimeSpan interval, Func<CancellationToken, Task> action)
        {
            ReplaceTimer(_timerFactory.CreateInfinitelyRepeatedExecutionTimer(interval, action));
        }

        /// <summary>
        /// Runs the action once at once (with zero time counted), then repeatedly as
        /// ExecuteRepeatedly does.
        /// </summary>
        public async Task ExecuteOnStartAndRepeatedly(TimeSpan interval, TimeSpan totalTime, Func<TimeSpan, Task> action, Func<Task>? finalAction = null)
        {
            // Awaited outside the lock; if it throws, no repeating timer starts.
            await action(TimeSpan.Zero);
            ExecuteRepeatedly(interval, totalTime, action, finalAction);
        }

        public Task ExecuteOnStartAndRepeatedly(TimeSpan interval, Func<Task> action)
        {
            // The one-parameter lambda picks the CancellationToken overload: the action runs once,
            // then repeats with no total time.
            return ExecuteOnStartAndRepeatedly(interval, _ => action());
        }

        public async Task ExecuteOnStartAndRepeatedly(TimeSpan interval, Func<CancellationToken, Task> action)
        {
            await action(CancellationToken.None);
            ExecuteRepeatedly(interval, action);
        }

        public void Pause()
        {
            lock (_locker)
            {
                _timer?.Pause();
            }
        }

        public void Continue()
        {
            lock (_locker)
            {
                _timer?.Start();
            }
        }

        /// <summary>
        /// Zero when nothing repeats.
        /// </summary>
        public TimeSpan GetTimeUntilNextElapse()
        {
            lock (_locker)
            {
                return _timer?.GetTimeUntilNextElapse() ?? TimeSpan.Zero;
            }
        }

        private void ReplaceTimer(Timers.ITimer timer)
        {
            lock (_locker)
            {
                // Stopping the old timer first keeps two repeating timers from running at once.
                _timer?.Stop();
                _timer = timer;
                _timer.Start();
            }
        }

        public void ExecuteAfter(TimeSpan afterTime, Func<Task> action)
        {
            lock (_locker)
            {
                CancelAction();
                ScheduleAction(afterTime, action);
            }
        }
        
        public void ExecuteAfterOrContinueCurrent(TimeSpan afterTime, Func<Task> action)
        {
            lock (_locker)
            {
                // InProgress is true only while the delay counts down, so a pending call is kept
                // and the new one dropped; once it has fired, a new call replaces it even while
                // the old action still runs.
                if (_action?.InProgress ?? false)
                {
                    return;
                }
                
                CancelAction();
                ScheduleAction(afterTime, action);
            }
        }
        
        public void Stop()
        {
            lock (_locker)
            {
                CancelAction();
                _timer?.Stop();
                // With the field null, Pause and Continue do nothing and GetTimeUntilNextElapse
                // returns zero.
                _timer = null;
            }
        }

        private void ScheduleAction(TimeSpan afterTime, Func<Task> action)
        {
            // System.Timers.Timer rejects a zero or negative Interval, so afterTime must be
            // positive.
            var milliseconds = afterTime.TotalMilliseconds;
            _action = new QueuedAction(milliseconds, action);
            _action.Execute();
        }

        private void CancelAction()
        {
            _action?.Cancel();
            _action = null;
        }

        private class QueuedAction
        {
            private readonly Func<Task> _action;
            private readonly System.Timers.Timer _timer;

            public QueuedAction(double milliseconds, Func<Task> action)
            {
                _action = action;
                // AutoReset false makes the timer fire once and turn Enabled off as it fires,
                // which InProgress reads.
                _timer = new System.Timers.Timer
                {
                    Interval = milliseconds,
                    AutoReset = false
                };
                _timer.Elapsed += Execute;
            }

            public bool InProgress => _timer.Enabled;

            public void Execute()
            {
                _timer.Start();
            }

            public void Cancel()
            {
                _timer.Stop();
                _timer.Elapsed -= Execute;
                _timer.Dispose();
            }

            /// <summary>
            /// Runs on a pool thread without the lock; errors are logged, not rethrown, and the
            /// finally disposes the timer, so each QueuedAction fires at most once.
            /// </summary>
            private async void Execute(object source, System.Timers.ElapsedEventArgs e)
            {
                try
                {
                    await _action();
                }
                catch (Exception exception)
                {
                    Logger.Error(exception, $"Unable to execute function async");
                }
                finally
                {
                    Cancel();
                }
            }
        }
    }
}
