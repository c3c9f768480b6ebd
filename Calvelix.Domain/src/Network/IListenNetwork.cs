/*
 * Listener that receives network availability and whether the change is a reconnect.
 */
namespace Calvelix.Domain.Network
{
    public interface IListenNetwork
    {
        void OnNetworkStatusChange(bool isAvailable, bool isReconnect);
    }
}
