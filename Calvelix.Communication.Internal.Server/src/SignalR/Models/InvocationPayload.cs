using System.Text.Json.Serialization;

namespace Calvelix.Communication.Internal.Server.SignalR.Models;

/// <summary>
/// One call of a logical hub, as the client's HubProxy sends it. The JSON names are the client's.
/// </summary>
public class InvocationPayload
{
    [JsonPropertyName("HubName")]
    public string HubName { get; set; }

    [JsonPropertyName("MethodName")]
    public string MethodName { get; set; }

    /// <summary>
    /// Each argument arrives as a JsonElement, bound to its parameter's type by the executer; null
    /// when the client sent none.
    /// </summary>
    [JsonPropertyName("Arguments")]
    public object[] Arguments { get; set; }
}
