using Newtonsoft.Json;

namespace Calvelix.API.Analytics.Models;

/// <summary>
/// One period without internet during a session: its start in Unix milliseconds and its length in seconds.
/// </summary>
public class NonetEvent
{
    [JsonProperty("nonet_ts")]
    public long NonetUnix { get; set; }

    [JsonProperty("nonet_duration")]
    public int NonetDurationInSeconds { get; set; }
}
