/*
 * A survey question that records which answer was picked and whether it has been answered.
 */
namespace Calvelix.Domain.Features.DynamicOnboarding;

public class OnboardingQuestion
{
    public Guid Id { get; init; }
    public string Slug { get; init; } = default!;
    public string Question { get; init; } = default!;
    public Guid? SelectedAnswerId { get; private set; }
    public bool IsAnswered { get; private set; }

    /// <summary>
    /// Null when no answer id is selected or the id matches no answer.
    /// </summary>
    public OnboardingAnswer? SelectedAnswer => Answers.FirstOrDefault(a => a.Id == SelectedAnswerId);
    public IList<OnboardingAnswer> Answers { get; init; } = new List<OnboardingAnswer>()!;

    /// <summary>
    /// A null id still marks the question answered.
    /// </summary>
    public void SelectAnswer(Guid? answerId)
    {
        SelectedAnswerId = answerId;
        IsAnswered = true;
    }
}
