namespace Calvelix.Utilities.Workflow;

/// <summary>
/// Gives a step its name (the class name) and its step type (a regular step, rolled back when a
/// later step fails); a step overrides either to change it.
/// </summary>
public abstract class ReversibleStepBase
{
    public virtual string Name => GetType().Name;

    public virtual ReversibleStepType StepType => ReversibleStepType.RegularStep;
}
