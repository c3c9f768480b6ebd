using System;
using System.Threading.Tasks;
using NLog;

namespace Calvelix.Utilities.Scheduling
{
    /// <summary>
    /// Holds at most one pending action; every public method takes the same lock, so scheduling and
    /// cancelling never interleave.
    /// </summary>
    public class Scheduler : IScheduler
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly object _locker = new object();

        private QueuedAction _action;

        public void ExecuteAfter(TimeSpan afterTime, Func<Task> action)
        {
            lock (_locker)
            {
                // Replacing an action stops its timer, but a callback that has already fired keeps
                // running.
                CancelAction();
                ScheduleAction(afterTime, action);
            }
        }
        
        public void ExecuteAfterOrContinueCurrent(TimeSpan afterTime, Func<Task> action)
        {
            lock (_locker)
            {
                // With AutoReset off, the timer is disabled as soon as it fires, so this only
                // keeps an action still waiting out its delay.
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
            }
        }

        private void ScheduleAction(TimeSpan afterTime, Func<Task> action)
        {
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
                // The timer throws ArgumentException for an interval of zero or less, so the delay
                // must be positive.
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
            /// Async void, so any exception not caught here would be unobserved by callers; every
            /// failure is logged instead.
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
                    // Releases the timer once the action finishes, whether it succeeded or failed.
                    Cancel();
                }
            }
        }
    }
}
