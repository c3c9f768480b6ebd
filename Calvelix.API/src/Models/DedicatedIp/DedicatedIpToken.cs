/*
 * Wraps one token for JSON, and its getter-only property can be filled only through the
 * constructor.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.DedicatedIp;

public class DedicatedIpToken
{
    public DedicatedIpToken(string token)
    {
        this.Token = token;
    }

    [JsonProperty("token")]
    public string Token { get; }
}
