/*
 * Describes one server location from JSON: names and codes, load, coordinates, tags, display data
 * and a public key.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.DedicatedIp;

public class DedicatedIpLocation
{
    [JsonProperty("country")]
    public string? Country { get; set; }

    [JsonProperty("countryCode")]
    public string? CountryCode { get; set; }

    [JsonProperty("region")]
    public string? Region { get; set; }

    [JsonProperty("regionCode")]
    public string? RegionCode { get; set; }

    /// <summary>
    /// Load is an int rather than int?, so a missing "load" key reads as 0 and cannot be told apart
    /// from a reported load of 0.
    /// </summary>
    [JsonProperty("load")]
    public int Load { get; set; }

    [JsonProperty("id")]
    public Guid Id { get; set; }

    [JsonProperty("coordinates")]
    public Coordinates? Coordinates { get; set; }

    [JsonProperty("tags")]
    public List<string>? Tags { get; set; }

    [JsonProperty("type")]
    public string? Type { get; set; }

    [JsonProperty("location")]
    public string? Location { get; set; }

    [JsonProperty("connectionName")]
    public string? ConnectionName { get; set; }

    /// <summary>
    /// The JSON key "pubKey" feeds PublicKey here, as it does in DedicatedIpPublicKey and
    /// DedicatedIpPublicKeyResponse.
    /// </summary>
    [JsonProperty("pubKey")]
    public string? PublicKey { get; set; }

    /// <summary>
    /// Typed as object, so any JSON value is accepted untyped and callers must inspect its shape
    /// themselves.
    /// </summary>
    [JsonProperty("transitCluster")]
    public object? TransitCluster { get; set; }

    [JsonProperty("flagUrl")]
    public string? FlagUrl { get; set; }

    [JsonProperty("dedicatedServer")]
    public DedicatedServer? DedicatedServer { get; set; }
}
