using Newtonsoft.Json;

namespace Calvelix.API.Models.WireguardKeys;

/// <summary>
/// The server's answer to a registered WireGuard public key: the key is valid until ExpiresAt.
/// </summary>
public class PublicKeyResponse
{
    [JsonProperty("pubKey")]
    public string PublicKey { get; set; }

    [JsonProperty("expiresAt")]
    public DateTime ExpiresAt { get; set; }
}
