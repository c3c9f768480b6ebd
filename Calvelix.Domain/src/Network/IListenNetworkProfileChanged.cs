/*
 * Parameterless listener for network profile changes; no profile data is passed.
 */
namespace Calvelix.Domain.Network
{
    public interface IListenNetworkProfileChanged
    {
        void OnNetworkProfileChanged();
    }
}
