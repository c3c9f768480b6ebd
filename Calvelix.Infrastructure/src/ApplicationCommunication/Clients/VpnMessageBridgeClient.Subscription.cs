using System.Text.Json;
using Calvelix.ServiceContracts.VpnMessageBridge.Events;

namespace Calvelix.Infrastructure.ApplicationCommunication.Clients;

public partial class VpnMessageBridgeClient
{
    /// <summary>
    /// The payload is taken as raw JSON, as its type is only known from the metadata.
    /// </summary>
    private void Subscribe(IVpnHubConnection connection)
    {
        connection.MessageBridgeProxy.Subscribe<VpnMessageMetadata, JsonElement>(
            h => h.OnMessagePublished<JsonElement>, OnMessagePublished);
    }
}
