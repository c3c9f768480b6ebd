/*
 * Turns messages from the VPN message bridge into .NET objects and raises MessagePublished with
 * each one. The message type is resolved from the assembly-qualified name in the metadata. The
 * JSON is then deserialized into that type, matching property names case-insensitively.
 */
using System.Text.Json;
using NLog;
using Calvelix.ServiceContracts.VpnMessageBridge.Events;
using Calvelix.Utilities.Logging;

namespace Calvelix.Infrastructure.ApplicationCommunication.Clients;

public partial class VpnMessageBridgeClient : IVpnMessageBridgeClient
{
    private static readonly JsonSerializerOptions _jsonOptions = new()
    {
        PropertyNameCaseInsensitive = true
    };
    
    public event EventHandler<object?>? MessagePublished;

    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger().WithRepeatedFilter();

    public VpnMessageBridgeClient(IVpnHubConnection connection)
    {
        Subscribe(connection);
    }
    
    private Task OnMessagePublished(VpnMessageMetadata metadata, JsonElement messageJson)
    {
        _logger.Info("Received " + metadata.MessageName);
        var message = DeserializeMessage(metadata, messageJson);
        // Raised even when the result is null, for example when the type name cannot be resolved.
        MessagePublished?.Invoke(this, message);
        
        return Task.CompletedTask;
    }
    
    private static object? DeserializeMessage(VpnMessageMetadata metadata, JsonElement messageJson)
    {
        // Type.GetType returns null rather than throwing when the type cannot be found, which
        // leads to a null message.
        var messageType = Type.GetType(metadata.AssemblyQualifiedName);
        if (messageType == null)
        {
            return null;
        }

        return JsonSerializer.Deserialize(messageJson, messageType, _jsonOptions);
    }
}
