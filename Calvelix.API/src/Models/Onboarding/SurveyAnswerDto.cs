/*
 * One selectable answer of a survey question, built from JSON as an immutable record through its
 * constructor.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.Onboarding;

public record SurveyAnswerDto(
[JsonProperty("id")]
Guid Id,
[JsonProperty("type")]
string Type,
[JsonProperty("slug")]
string Slug,
[JsonProperty("answer")]
string Answer);
