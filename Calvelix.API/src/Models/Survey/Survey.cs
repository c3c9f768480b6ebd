/*
 * Models a survey for Newtonsoft.Json as an id, an active flag and its list of questions.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.Survey
{
    public class Survey
    {
        [JsonProperty(PropertyName = "id")]
        public Guid Id { get; set; }

        /// <summary>
        /// The JSON key is "active", not the property's own name.
        /// </summary>
        [JsonProperty(PropertyName = "active")]
        public bool IsActive { get; set; }

        [JsonProperty(PropertyName = "questions")]
        public List<SurveyQuestion> Questions { get; set; }
    }
}
