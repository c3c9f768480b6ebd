/*
 * Immutable pair of a step's number and whether it counts as reached, built by the step bars.
 */
namespace Calvelix.Controls.DesignSystem.Bars.Models;

public sealed class Step
{
    public Step(int stepNumber, bool isReached)
    {
        StepNumber = stepNumber;
        IsReached = isReached;
    }

    public int StepNumber { get; }

    public bool IsReached { get; }
}
