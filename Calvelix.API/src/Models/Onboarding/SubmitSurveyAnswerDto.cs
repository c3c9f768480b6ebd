/*
 * Carries one survey answer to submit, and the property: target puts each JSON name on the
 * generated property so serialization writes these keys.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.Onboarding;

public record SubmitSurveyAnswerDto(
[property: JsonProperty("questionId")]
Guid QuestionId,
[property: JsonProperty("answerId")]
Guid AnswerId,
[property: JsonProperty("answer")]
string Answer);
