using System.Text.Json;
using Calvelix.AntivirusService.Contracts.Messaging.Events;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public partial class AntivirusMessageBridgeClient
{
    /// <summary>
    /// The payload is taken as raw JSON, as its type is only known from the metadata.
    /// </summary>
    private void Subscribe(IAntivirusHubConnection antivirusConnection)
    {
        antivirusConnection.MessageBridgeProxy.Subscribe<MessageMetadata, JsonElement>(
            h => h.OnMessagePublished<JsonElement>, OnMessagePublished);
    }
}
