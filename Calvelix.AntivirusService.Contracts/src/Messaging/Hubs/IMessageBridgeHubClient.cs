/*
 * Client-side contract that receives a published message of any type T along with its metadata.
 */
using Calvelix.AntivirusService.Contracts.Messaging.Events;

namespace Calvelix.AntivirusService.Contracts.Messaging.Hubs;

public interface IMessageBridgeHubClient {
    Task OnMessagePublished<T>(MessageMetadata metadata, T message);
}
