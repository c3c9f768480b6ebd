/*
 * Groups onboarding tasks under a product and derives the product's completion from them.
 */
using Calvelix.Utilities;

namespace Calvelix.Domain.Features.DynamicOnboarding;

public class OnboardingProduct
{
    public Guid Id { get; init; }
    public string Name { get; init; } = default!;
    public bool CanBeClosed { get; init; }
    public bool ShouldBeShown { get; init; }

    /// <summary>
    /// True when all tasks are done, any main task is done, or no tasks exist; e.g. only the main
    /// task done out of three still counts.
    /// </summary>
    public bool IsCompleted => Tasks.All(t => t.IsCompleted) ||
                               Tasks.Any(x => x.IsMainTask && x.IsCompleted) ||
                               Tasks.Count == 0;

    public IList<OnboardingTask> Tasks { get; init; } = new List<OnboardingTask>()!;
    public string UseCase { get; init; } = default!;
    public string KnowledgeLevel { get; init; } = default!;
    public bool IsDay1Onboarding { get; init; }

    public void Complete()
    {
        Tasks.Where(t => !t.IsCompleted).ForEach(t => t.Complete());
    }
}
