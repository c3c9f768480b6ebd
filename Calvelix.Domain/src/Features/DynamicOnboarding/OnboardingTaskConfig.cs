/*
 * Pairs a task config name with its JSON text.
 */
namespace Calvelix.Domain.Features.DynamicOnboarding;

public class OnboardingTaskConfig
{
    public string Name { get; init; } = default!;
    public string Json { get; init; } = default!;
}
