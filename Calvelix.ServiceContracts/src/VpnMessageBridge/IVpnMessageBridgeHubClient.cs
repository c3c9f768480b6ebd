/*
 * Declares one asynchronous callback that receives a message of any type together with its
 * metadata.
 */
using System.Threading.Tasks;
using Calvelix.ServiceContracts.VpnMessageBridge.Events;

namespace Calvelix.ServiceContracts.VpnMessageBridge;

public interface IVpnMessageBridgeHubClient
{
    Task OnMessagePublished<T>(VpnMessageMetadata metadata, T message);
}
