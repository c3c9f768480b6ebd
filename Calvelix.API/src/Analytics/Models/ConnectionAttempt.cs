/*
 * Models one VPN connection attempt as a Newtonsoft.Json record with snake_case keys; a session
 * holds a list of these.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Analytics.Models;

public class ConnectionAttempt
{
    /// <summary>
    /// Unix time of the attempt, which sets the session list's ascending order.
    /// </summary>
    [JsonProperty("attempt_ts")]
    public long AttemptUnix { get; set; }
    
    [JsonProperty("vpn_server_ip")]
    public string VpnServerIp { get; set; }
    
    [JsonProperty("protocol")]
    public string Protocol { get; set; }

    /// <summary>
    /// VPN Error Message.
    /// </summary>
    [JsonProperty("vpn_error_code")]
    public string VpnErrorCode { get; set; }
}
