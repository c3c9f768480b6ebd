/*
 * Runs an action once after the interval, with auto-reset off, and logs any exception it throws.
 */
using System;
using System.Timers;
using System.Threading.Tasks;
using Calvelix.Utilities.Timing;
using NLog;

namespace Calvelix.Utilities.Scheduling.Timers
{
    public sealed class SingleExecutionTimer : TimerBase
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private readonly Func<System.Threading.CancellationToken, Task> _action;

        public SingleExecutionTimer(TimeSpan interval, Func<System.Threading.CancellationToken, Task> action, ITimeProvider timeProvider)
            : base(interval, false, timeProvider)
        {
            _action = action;
        }

        protected override async void OnElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                await _action(CancellationToken);
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Failed to execute scheduled action");
            }
            finally
            {
                // Stop runs even after a failure: it cancels the token, unhooks the handler and
                // disposes the timer, so this instance cannot fire again.
                Stop();
            }
        }
    }
}
