/*
 * Carries a session's user-rating counts and last negative feedback under the inherited session
 * id; nullable fields stay null rather than zero when unset.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Analytics.Models;

public class UserRatingAnalytics : SessionAnalytics
{
    [JsonProperty("user_rating_event_count")]
    public int? EventCount { get; set; }

    [JsonProperty("user_rating_negative_count")]
    public int? NegativeCount { get; set; }

    [JsonProperty("user_rating_negative_reason")]
    public string NegativeReason { get; set; }

    [JsonProperty("user_rating_negative_comment")]
    public string NegativeComment { get; set; }

    /// <summary>
    /// Unix time of the latest rating event.
    /// </summary>
    [JsonProperty("user_rating_last_ts")]
    public long? LastUnix { get; set; }
}
