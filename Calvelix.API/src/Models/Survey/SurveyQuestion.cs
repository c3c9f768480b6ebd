/*
 * Describes one survey question with its text, a slug and the answer options it offers; Survey
 * holds a list of these.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.Survey
{
    public class SurveyQuestion
    {
        [JsonProperty(PropertyName = "id")]
        public Guid Id { get; set; }

        [JsonProperty(PropertyName = "question")]
        public string Question { get; set; }

        [JsonProperty(PropertyName = "slug")]
        public string Slug { get; set; }

        /// <summary>
        /// The key is "answers", but each entry is a SurveyAnswerOption, not a SurveyAnswer.
        /// </summary>
        [JsonProperty(PropertyName = "answers")]
        public List<SurveyAnswerOption> Answers { get; set; }
    }
}
