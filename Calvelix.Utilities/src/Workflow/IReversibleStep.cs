/*
 * Declares a named workflow step with a step type. It runs on a shared context with a cancellation
 * token and can roll back on that context.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Workflow;

public interface IReversibleStep<TContext>
{
    string Name { get; }
    ReversibleStepType StepType { get; }
    Task Run(TContext context, CancellationToken token);
    Task Rollback(TContext context);
}
