/*
 * Client callback receiving a published message of any type T together with its metadata.
 */
using Calvelix.AntivirusService.Contracts.Events;

namespace Calvelix.AntivirusService.Contracts.Hubs
{
    public interface IMessageBridgeHubClient
    {
        void OnMessagePublished<T>(MessageMetadata metadata, T message);
    }
}
