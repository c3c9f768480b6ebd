/*
 * Maps a survey DTO to its domain entity, converting each nested question and each of its answers
 * through the overloads below. Ids, slugs and flags are copied field by field.
 */
using System.Linq;
using Calvelix.API.Models.Onboarding;
using Calvelix.Domain.Features.DynamicOnboarding;

namespace Calvelix.Features.DynamicOnboarding.Mappers;

public static class SurveyDtoMappers
{
    /// <summary>
    /// ToList builds new lists, so the entity does not share question or answer collections with
    /// the DTO. A null Questions list would throw.
    /// </summary>
    public static OnboardingSurvey ToEntity(this SurveyDto dto) => new()
    {
        Id = dto.Id,
        CanBeClosed = dto.Closable,
        CanBeRefreshed = dto.Refreshable,
        IsActive = dto.Active,
        Slug = dto.Slug,
        Questions = dto.Questions.Select(a => a.ToEntity()).ToList()
    };

    public static OnboardingQuestion ToEntity(this SurveyQuestionDto dto) => new()
    {
        Id = dto.Id,
        Question = dto.Question,
        Slug = dto.Slug,
        Answers = dto.Answers.Select(a => a.ToEntity()).ToList()
    };

    public static OnboardingAnswer ToEntity(this SurveyAnswerDto dto) => new()
    {
        Id = dto.Id,
        Type = dto.Type,
        Answer = dto.Answer,
        Slug = dto.Slug
    };
}
