using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Workflow;

/// <summary>
/// Chains steps that each read one settings interface of the workflow's context; the context must
/// implement every interface of the steps added.
/// </summary>
public class ReversibleWorkflowBuilder<TContext>
{
    private readonly List<IReversibleStep<TContext>> _steps = new();

    public ReversibleWorkflowBuilder<TContext> AddStep<TStepContext>(IReversibleStep<TStepContext> step)
    {
        // A step already typed for TContext is stored as it is. Any other step is wrapped, and its
        // context type is checked only when it runs or rolls back, never here.
        _steps.Add(step as IReversibleStep<TContext> ?? new ContextStep<TStepContext>(step));
        return this;
    }

    /// <summary>
    /// The workflow receives this builder's own list, so steps added after Build also run in that
    /// workflow.
    /// </summary>
    public ReversibleWorkflow<TContext> Build() => new(_steps);

    private sealed class ContextStep<TStepContext> : IReversibleStep<TContext>
    {
        private readonly IReversibleStep<TStepContext> _step;

        public ContextStep(IReversibleStep<TStepContext> step) => _step = step;

        public string Name => _step.Name;

        public ReversibleStepType StepType => _step.StepType;

        public Task Run(TContext context, CancellationToken token) => _step.Run(Cast(context), token);

        public Task Rollback(TContext context) => _step.Rollback(Cast(context));

        private static TStepContext Cast(TContext context) =>
            context is TStepContext stepContext
                ? stepContext
                : throw new InvalidCastException($"{typeof(TContext).Name} does not implement {typeof(TStepContext).Name}.");
    }
}
