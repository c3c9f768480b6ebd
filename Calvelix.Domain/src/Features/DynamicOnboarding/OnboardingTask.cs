/*
 * A single onboarding task belonging to a product; once completed it cannot be reset.
 */
namespace Calvelix.Domain.Features.DynamicOnboarding;

public class OnboardingTask
{
    public Guid Id { get; init; }
    public string Name { get; init; } = default!;
    public Guid ProductId { get; init; }
    public bool IsMainTask { get; init; }

    public bool IsCompleted { get; private set; }

    public void Complete() => IsCompleted = true;
}
