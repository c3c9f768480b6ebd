/*
 * A survey with active, refreshable and closable flags and its questions in JSON order; each
 * SurveyQuestionDto in turn nests SurveyAnswerDto choices.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.Onboarding;

public record SurveyDto(
[JsonProperty("id")]
Guid Id,
[JsonProperty("active")]
bool Active,
[JsonProperty("refreshable")]
bool Refreshable,
[JsonProperty("closable")]
bool Closable,
[JsonProperty("slug")]
string Slug,
[JsonProperty("questions")]
IReadOnlyList<SurveyQuestionDto> Questions);
