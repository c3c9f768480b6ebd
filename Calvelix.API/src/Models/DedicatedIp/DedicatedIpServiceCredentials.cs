/*
 * Holds a username, password and token read from JSON, with the token under the key
 * "dedicatedIpToken".
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.DedicatedIp;

public class DedicatedIpServiceCredentials
{
    [JsonProperty("dedicatedIpToken")]
    public string? Token { get; set; }

    [JsonProperty("userName")]
    public string? UserName { get; set; }

    [JsonProperty("password")]
    public string? Password { get; set; }
}
