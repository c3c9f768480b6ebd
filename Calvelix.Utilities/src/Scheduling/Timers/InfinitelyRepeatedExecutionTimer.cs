using System;
using System.Timers;
using System.Threading.Tasks;
using Calvelix.Utilities.Timing;
using NLog;

namespace Calvelix.Utilities.Scheduling.Timers
{
    /// <summary>
    /// Runs its action every interval until stopped; with executeOnStart it also runs once when
    /// first started.
    /// </summary>
    public sealed class InfinitelyRepeatedExecutionTimer : TimerBase
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private readonly Func<System.Threading.CancellationToken, Task> _action;
        private bool _executeOnStart;

        public InfinitelyRepeatedExecutionTimer(TimeSpan interval, Func<System.Threading.CancellationToken, Task> action, ITimeProvider timeProvider, bool executeOnStart)
            : base(interval, true, timeProvider)
        {
            _action = action;
            _executeOnStart = executeOnStart;
        }

        protected override void BeforeStart()
        {
            // Only the first start runs the action at once; resuming after Pause does not.
            if (!_executeOnStart)
                return;

            _executeOnStart = false;
            OnElapsed(this, null);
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
        }
    }
}
