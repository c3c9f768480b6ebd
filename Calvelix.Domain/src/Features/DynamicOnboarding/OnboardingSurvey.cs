/*
 * Holds an onboarding survey's questions and routes each answer to its question by id; the survey
 * counts as answered once every question has been.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Features.DynamicOnboarding;

public class OnboardingSurvey
{
    public Guid Id { get; init; }
    public bool IsActive { get; init; }
    public bool CanBeRefreshed { get; init; }
    public bool CanBeClosed { get; init; }
    public string Slug { get; init; } = default!;
    public bool IsResetMode { get; init; }

    /// <summary>
    /// An empty question list counts as answered.
    /// </summary>
    public bool IsAnswered => Questions.All(q => q.IsAnswered);
    public IList<OnboardingQuestion> Questions { get; init; } = new List<OnboardingQuestion>();

    public void AnswerQuestion(Guid questionId, Guid? answerId)
    {
        // An unknown question id throws instead of being ignored.
        var question = Questions.FirstOrDefault(q => q.Id == questionId) ??
                       throw new InvalidOperationException($"Question with id {questionId} not found");
        question.SelectAnswer(answerId);
    }
}
