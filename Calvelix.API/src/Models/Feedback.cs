using Newtonsoft.Json;

namespace Calvelix.API.Models
{
    public class Feedback
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("question")]
        public FeedbackQuestion Question { get; set; }

        [JsonProperty("segment")]
        public FeedbackSegment Segment { get; set; }

        /// <summary>
        /// Nullable, so a missing or null "postponedUntil" gives null rather than
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty("postponedUntil")]
        public DateTime? PosponedUntil { get; set; }
    }

    public class FeedbackQuestion
    {
        [JsonProperty("slug")]
        public string Slug { get; set; }
    }

    public class FeedbackSegment
    {
        /// <summary>
        /// Seconds to wait before the feedback is shown.
        /// </summary>
        [JsonProperty("delay")]
        public int Delay { get; set; }
    }
}
