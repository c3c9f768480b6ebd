namespace Calvelix.Common.NavigationScreens.Models;

/// <summary>
/// Where a screen stands in a multi-step flow, for example step 1 of 2.
/// </summary>
public record StepDetails
{
    public int CurrentStep { get; init; }

    public int TotalSteps { get; init; }
}
