/*
 * Parameterless listener called on a network change; it receives no details.
 */
namespace Calvelix.Domain.Network
{
    public interface IListenNetworkChanged
    {
        void OnNetworkChanged();
    }
}
