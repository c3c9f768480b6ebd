/*
 * Holds one selectable answer to an onboarding question, identified by id and slug.
 */
namespace Calvelix.Domain.Features.DynamicOnboarding;

public class OnboardingAnswer
{
    public Guid Id { get; init; }
    public string Type { get; init; } = default!;
    public string Slug { get; init; } = default!;
    public string Answer { get; init; } = default!;
}
