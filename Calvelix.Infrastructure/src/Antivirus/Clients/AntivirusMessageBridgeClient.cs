/*
 * Turns messages pushed by the antivirus service into typed objects and raises each one through
 * MessagePublished. The metadata's assembly-qualified type name picks the target type, the JSON
 * body is deserialized into it, and subscribers run synchronously before the completed task is
 * returned.
 */
using System.Text.Json;
using Calvelix.AntivirusService.Contracts.Messaging.Events;
using Calvelix.Utilities.Logging;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public partial class AntivirusMessageBridgeClient : IAntivirusMessageBridgeClient
{
    private static readonly NLog.ILogger _logger
        = NLog.LogManager.GetCurrentClassLogger().WithRepeatedFilter();

    /// <summary>
    /// Lets JSON property names match the target type's properties regardless of case.
    /// </summary>
    private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions()
    {
        PropertyNameCaseInsensitive = true
    };

    public AntivirusMessageBridgeClient(IAntivirusHubConnection antivirusConnection)
    {
        Subscribe(antivirusConnection);
    }

    public event EventHandler<object> MessagePublished;

    private Task OnMessagePublished(MessageMetadata metadata, JsonElement messageJson)
    {
        _logger.Info($"Received {metadata.MessageName}");

        var message = DeserializeMessage(metadata: metadata, messageJson);

        MessagePublished?.Invoke(sender: this, message);
        return Task.CompletedTask;
    }

    private static object DeserializeMessage(MessageMetadata metadata, JsonElement messageJson)
    {
        Type messageType = Type.GetType(metadata.AssemblyQualifiedName);
        // An unresolvable type name yields null, and OnMessagePublished still raises the event
        // with it, so handlers can receive a null message.
        if (messageType is null)
        {
            return null;
        }

        return JsonSerializer.Deserialize(element: messageJson, messageType, _jsonOptions);
    }
}
