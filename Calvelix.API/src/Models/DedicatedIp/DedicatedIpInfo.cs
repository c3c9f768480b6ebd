/*
 * Deserializes a dedicated IP record with a token, an expiry, an optional user, and its location
 * read from the JSON key "cluster".
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.DedicatedIp;

public class DedicatedIpInfo
{
    [JsonProperty("token")]
    public string? Token { get; set; }

    [JsonProperty("cluster")]
    public DedicatedIpLocation? Location { get; set; }

    [JsonProperty("validTill")]
    public DateTime ValidTill { get; set; }

    [JsonProperty("userId")]
    public Guid? UserId { get; set; }
}
