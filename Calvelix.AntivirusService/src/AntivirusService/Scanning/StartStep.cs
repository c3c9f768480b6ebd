/*
 * Runs one initialization step. It publishes a ScanInitializationChanged event for the step, runs
 * the optional action, and then waits the minimum delay. Cancel sets a flag and cancels the token
 * given to the action. The flag is checked before the event and again after the action, so a
 * cancelled step skips the delay. Exceptions from the action go to the optional failure callback
 * and are not rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.Models.FileScanner;
using Calvelix.AntivirusService.Messaging.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Scanning
{
    public class StartStep
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly TimeSpan _minimumDelayBetweenSteps;
        private readonly Func<CancellationToken, Task> _action;
        private readonly Func<InitializationStep, Exception, Task> _onActionFailed;
        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();

        /// <summary>
        /// Set only by Cancel and never reset, so a cancelled step cannot be run again.
        /// </summary>
        private bool _cancelled;
        public InitializationStep Step { get; }

        public StartStep(
            InitializationStep step,
            IEventAggregator eventAggregator,
            TimeSpan minimumDelayBetweenSteps,
            Func<CancellationToken, Task> action = null,
            Func<InitializationStep, Exception, Task> onActionFailed = null)
        {
            Step = step;
            _eventAggregator = eventAggregator;
            _minimumDelayBetweenSteps = minimumDelayBetweenSteps;
            _action = action;
            _onActionFailed = onActionFailed;
        }

        public void Cancel()
        {
            _cancelled = true;
            _tokenSource.Cancel();
        }

        public async Task Execute()
        {
            // If Cancel came before Execute, nothing is published, run or awaited.
            if (_cancelled)
            {
                return;
            }

            await _eventAggregator.PublishAsync(new ScanInitializationChanged(Step), default(CancellationToken));
            if (_action != null)
            {
                await ExecuteSafely();
            }

            if (_cancelled)
            {
                return;
            }

            // Fixed pause added after the action, on top of however long the action took.
            await Task.Delay(_minimumDelayBetweenSteps);
        }

        private async Task ExecuteSafely()
        {
            try
            {
                // The token is cancelled by Cancel, but the action decides whether to stop.
                await _action(_tokenSource.Token);
            }
            catch (Exception ex)
            {
                // With no callback the exception is dropped, so Execute completes normally. An
                // exception thrown by the callback itself propagates to the caller.
                if (_onActionFailed != null)
                {
                    await _onActionFailed(Step, ex);
                }
            }
        }
    }
}
