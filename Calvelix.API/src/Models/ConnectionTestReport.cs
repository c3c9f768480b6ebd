/*
 * Carries the results of one connection test. Newtonsoft.Json serialises each property under the
 * camel-case name in its JsonProperty attribute.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models;

public class ConnectionTestReport
{
    [JsonProperty("deviceId")]
    public string? DeviceId { get; set; }

    [JsonProperty("appVersion")]
    public string? AppVersion { get; set; }

    [JsonProperty("location")]
    public string? Location { get; set; }

    [JsonProperty("protocol")]
    public string? Protocol { get; set; }

    /// <summary>
    /// The non-nullable numeric and boolean fields hold 0 or false until set, so a report cannot
    /// leave them empty.
    /// </summary>
    [JsonProperty("successfulAttempt")]
    public int SuccessfulAttempt { get; set; }

    [JsonProperty("hasConnected")]
    public bool HasConnected { get; set; }

    [JsonProperty("errorMessage")]
    public string? ErrorMessage { get; set; }

    [JsonProperty("httpResponseCode")]
    public int HttpResponseCode { get; set; }

    [JsonProperty("externalIp")]
    public string? ExternalIp { get; set; }

    [JsonProperty("pingSuccess")]
    public bool PingSuccess { get; set; }

    [JsonProperty("latency")]
    public long Latency { get; set; }

    [JsonProperty("testStatus")]
    public bool TestStatus { get; set; }

    /// <summary>
    /// The start time is a plain string, so its format is whatever the caller stores.
    /// </summary>
    [JsonProperty("testStartTime")]
    public string? TestStartTime { get; set; }

    [JsonProperty("testDuration")]
    public double TestDuration { get; set; }
}
