using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using NLog;

namespace Calvelix.Utilities.Workflow;

/// <summary>
/// Runs its steps in order. When a step fails (or the run is cancelled), the steps run so far are
/// rolled back in reverse order and the failure is rethrown: regular steps only when they
/// finished, forced-rollback steps also when they were the one that failed, non-rollback steps
/// never. A failing rollback is logged and does not stop the others.
/// </summary>
public class ReversibleWorkflow<TContext>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IReadOnlyList<IReversibleStep<TContext>> _steps;

    public ReversibleWorkflow(IReadOnlyList<IReversibleStep<TContext>> steps)
    {
        _steps = steps;
    }

    public async Task Run(TContext context, CancellationToken token = default)
    {
        var finished = new List<IReversibleStep<TContext>>();
        foreach (var step in _steps)
        {
            try
            {
                token.ThrowIfCancellationRequested();
                await step.Run(context, token);
                finished.Add(step);
            }
            catch (Exception exception)
            {
                _logger.Warn(exception, $"Step {step.Name} failed, rolling back.");
                if (step.StepType == ReversibleStepType.ForcedRollbackStep)
                {
                    finished.Add(step);
                }

                await Rollback(finished, context);
                throw;
            }
        }
    }

    private static async Task Rollback(List<IReversibleStep<TContext>> finished, TContext context)
    {
        for (var i = finished.Count - 1; i >= 0; i--)
        {
            if (finished[i].StepType == ReversibleStepType.NonRollbackStep)
            {
                continue;
            }

            try
            {
                await finished[i].Rollback(context);
            }
            catch (Exception exception)
            {
                _logger.Error(exception, $"Rollback of step {finished[i].Name} failed.");
            }
        }
    }
}
