/*
 * Holds the reply to a public-key request: token, expiry, key, nested credentials from the
 * "credentials" key, and a Name typed as object so any JSON shape fits.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.DedicatedIp;

public class DedicatedIpPublicKeyResponse
{
    [JsonProperty("token")]
    public string? Token { get; set; }

    [JsonProperty("credentials")]
    public DedicatedIpServiceCredentials? ServiceCredentials { get; set; }

    [JsonProperty("expiresAt")]
    public DateTime ExpiresAt { get; set; }

    [JsonProperty("pubKey")]
    public string? PublicKey { get; set; }

    [JsonProperty("name")]
    public object? Name { get; set; }

    [JsonProperty("manual")]
    public bool Manual { get; set; }
}
