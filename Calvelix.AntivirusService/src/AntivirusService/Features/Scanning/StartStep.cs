/*
 * Runs one step of scan initialization. It publishes ScanInitializationChanged for its step, runs
 * an optional action with its own cancellation token, and then waits a fixed minimum delay before
 * returning, which keeps steps from following each other faster than that. Cancel sets a flag and
 * cancels the token. The flag is checked before publishing and again after the action, so a
 * cancelled step skips the remaining work. Exceptions from the action go to the optional failure
 * callback instead of reaching the caller.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Features.Scanning.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Scanning;

public class StartStep : IDisposable
{
    private readonly IEventAggregator _eventAggregator;
    private readonly TimeSpan _minimumDelayBetweenSteps;
    private readonly Func<CancellationToken, Task>? _action;
    private readonly Func<InitializationStep, Exception, Task>? _onActionFailed;
    private readonly CancellationTokenSource _cancellationTokenSource = new();

    /// <summary>
    /// Checked only at the start of Execute and after the action. A Cancel during the delay does
    /// not shorten it, because Task.Delay gets no token.
    /// </summary>
    private bool _isCancelled;

    public StartStep(InitializationStep step, IEventAggregator eventAggregator, TimeSpan minimumDelayBetweenSteps, Func<CancellationToken, Task>? action = null, Func<InitializationStep, Exception, Task>? onActionFailed = null)
    {
        Step = step;
        _eventAggregator = eventAggregator;
        _minimumDelayBetweenSteps = minimumDelayBetweenSteps;
        _action = action;
        _onActionFailed = onActionFailed;
    }

    public InitializationStep Step { get; }

    public void Dispose()
    {
        _cancellationTokenSource?.Dispose();
    }

    public void Cancel()
    {
        _isCancelled = true;
        _cancellationTokenSource.Cancel();
    }

    public async Task Execute()
    {
        if (_isCancelled)
            return;

        // Published with CancellationToken.None, so Cancel cannot stop the notification once
        // Execute has passed the first check.
        await _eventAggregator.PublishAsync(new ScanInitializationChanged(Step), CancellationToken.None);

        if (_action != null)
            await ExecuteAction();

        if (_isCancelled)
            return;

        await Task.Delay(_minimumDelayBetweenSteps);
    }

    private async Task ExecuteAction()
    {
        try
        {
            // The null-forgiving operator holds because ExecuteAction is only called after _action
            // was checked for null.
            await _action!(_cancellationTokenSource.Token);
        }
        catch(Exception e)
        {
            // With no callback the exception is dropped and the step still goes on to its delay.
            // This includes an OperationCanceledException raised after Cancel.
            if (_onActionFailed != null)
            {
                await _onActionFailed(Step, e);
            }
        }
    }
}
