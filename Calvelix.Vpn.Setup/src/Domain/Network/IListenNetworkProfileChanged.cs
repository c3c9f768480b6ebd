/*
 * Declares a parameterless callback for a network profile change.
 */
namespace Calvelix.Domain.Network
{
    public interface IListenNetworkProfileChanged
    {
        void OnNetworkProfileChanged();
    }
}
