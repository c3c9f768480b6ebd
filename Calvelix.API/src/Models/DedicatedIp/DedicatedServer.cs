using Newtonsoft.Json;

namespace Calvelix.API.Models.DedicatedIp;

public class DedicatedServer
{
    /// <summary>
    /// Annotated nullable, so callers must handle a server without an IP.
    /// </summary>
    [JsonProperty("ip")]
    public string? Ip { get; set; }
}
