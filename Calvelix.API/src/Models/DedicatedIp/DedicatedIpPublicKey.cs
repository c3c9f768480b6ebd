/*
 * Carries a public key and token with an expiry; the constructor sets only those three, so Manual
 * stays false and Name null unless assigned afterwards.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.DedicatedIp;

public class DedicatedIpPublicKey
{
    public DedicatedIpPublicKey(string publicKey, string token, DateTime expirationDate)
    {
        this.PublicKey = publicKey;
        this.Token = token;
        this.ExpirationDate = expirationDate;
    }

    [JsonProperty("pubKey")]
    public string PublicKey { get; set; }

    [JsonProperty("manual")]
    public bool Manual { get; set; }

    [JsonProperty("name")]
    public string? Name { get; set; }

    [JsonProperty("expirationDate")]
    public DateTime ExpirationDate { get; set; }

    [JsonProperty("token")]
    public string Token { get; set; }
}
