/*
 * Carries one survey answer, pairing a question id with an answer id and free answer text, each
 * under a camelCase JSON key.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.Survey
{
    public class SurveyAnswer
    {
        [JsonProperty(PropertyName = "questionId")]
        public Guid QuestionId { get; set; }

        [JsonProperty(PropertyName = "answerId")]
        public Guid AnswerId { get; set; }

        [JsonProperty(PropertyName = "answer")]
        public string Answer { get; set; }
    }
}
