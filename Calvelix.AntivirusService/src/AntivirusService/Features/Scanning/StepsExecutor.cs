/*
 * Runs a fixed sequence of StartStep objects in order, one at a time. LastInProgress records the
 * step currently running, and each step's duration is traced. Cancel stops the loop before the
 * next step and cancels every step. Finished becomes true after Cancel, or once ExecuteAllSteps
 * leaves its loop, whether it finished, returned early or threw.
 */
using System.Diagnostics;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Features.Scanning.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Scanning;

public class StepsExecutor
{
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    private readonly IReadOnlyList<StartStep> _steps;
    private readonly Stopwatch _stopwatch;

    private bool _isCancelled;
    private bool _isFinishedExecuting;

    public StepsExecutor(IEnumerable<StartStep> steps)
    {
        // Copied to an array, so later changes to the source sequence do not affect the steps run.
        _steps = steps.ToArray();
        _stopwatch = new Stopwatch();
    }

    public bool Finished => _isCancelled || _isFinishedExecuting;
    public StartStep? LastInProgress { get; private set; }

    public void Cancel()
    {
        _isCancelled = true;

        foreach(var step in _steps) 
        { 
            step.Cancel();
        }
    }

    public async Task ExecuteAllSteps()
    {
        try
        {
            foreach (var step in _steps)
            {
                if (_isCancelled)
                    return;

                LastInProgress = step;

                await ExecuteStep(step);
            }
        }
        finally
        {
            _isFinishedExecuting = true;
        }

        // Reached only when the loop runs through every step. An early return on cancel, or an
        // exception, skips it.
        _stopwatch.Stop();
    }

    private async Task ExecuteStep(StartStep step)
    {
        try
        {
            // Restarted for each step, so Elapsed in the trace covers only this step.
            _stopwatch.Restart();
            await step.Execute();
            _logger.Trace($"{step.Step} took {_stopwatch.Elapsed.TotalSeconds}s to execute");
        }
        catch (Exception e)
        {
            _logger.Error(e, $"Failed to execute {step.Step}: {e.Message}");
            // Rethrowing ends ExecuteAllSteps, and the remaining steps never run. StartStep
            // handles its action's exceptions itself, so what reaches here comes from publishing
            // or the delay.
            throw;
        }
    }
}
