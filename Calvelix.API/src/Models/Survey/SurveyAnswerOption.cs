/*
 * Describes one selectable answer that a survey question offers, with an id, a slug and its
 * display text.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.Survey
{
    public class SurveyAnswerOption
    {
        [JsonProperty(PropertyName = "id")]
        public Guid Id { get; set; }

        [JsonProperty(PropertyName = "slug")]
        public string Slug { get; set; }

        [JsonProperty(PropertyName = "answer")]
        public string Answer { get; set; }
    }
}
