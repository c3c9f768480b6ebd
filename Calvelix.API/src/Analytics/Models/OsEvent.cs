using Newtonsoft.Json;

namespace Calvelix.API.Analytics.Models;

/// <summary>
/// An OS-level event during a session, such as "lock" or "unlock", with its time in Unix time.
/// </summary>
public class OsEvent
{
    [JsonProperty("os_event_ts")]
    public long EventUnix { get; set; }

    [JsonProperty("os_event_name")]
    public string EventName { get; set; }
}
