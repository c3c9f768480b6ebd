/*
 * Listener for local network visibility changes; unlike the sibling listeners, its method returns
 * a bool.
 */
namespace Calvelix.Domain.Network
{
    public interface IListenLocalNetworkVisibilityChanged
    {
        bool OnLocalNetworkVisibilityChanged(bool isVisible);
    }
}
