/*
 * One question within a SurveyDto, holding its slug, its text and a read-only list of
 * SurveyAnswerDto choices.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.Onboarding;

public record SurveyQuestionDto(
[JsonProperty("id")]
Guid Id,
[JsonProperty("slug")]
string Slug,
[JsonProperty("question")]
string Question,
[JsonProperty("answers")]
IReadOnlyList<SurveyAnswerDto> Answers);
