using Newtonsoft.Json;

namespace Calvelix.API.Analytics.Models
{
    /// <summary>
    /// This is the base of every analytics record: each derived report serializes session_id next
    /// to its own fields.
    /// </summary>
    public abstract class SessionAnalytics
    {
        [JsonProperty("session_id")]
        public string Id { get; set; }

        /// <summary>
        /// When the record was made; local storage keeps the newest records by it. Not sent.
        /// </summary>
        [JsonIgnore]
        public DateTime CreatedOn { get; set; } = DateTime.UtcNow;
    }
}
