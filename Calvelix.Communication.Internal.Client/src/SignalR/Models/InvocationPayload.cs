/*
 * The single object sent for every hub call, naming the hub, the method and its arguments.
 */
using System.Text.Json.Serialization;

namespace Calvelix.Communication.Internal.Client.SignalR.Models;

public class InvocationPayload
{
    /// <summary>
    /// Fixed JSON names keep this casing whatever naming policy the serializer uses.
    /// </summary>
    [JsonPropertyName("HubName")]
    public string HubName { get; set; }
        
    [JsonPropertyName("MethodName")]
    public string MethodName { get; set; }
        
    [JsonPropertyName("Arguments")]
    public object[] Arguments { get; set; }
}
