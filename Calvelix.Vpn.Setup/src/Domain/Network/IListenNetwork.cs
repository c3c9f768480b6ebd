namespace Calvelix.Domain.Network
{
    /// <summary>
    /// Interface implementing components can listen to Network changes.
    /// </summary>
    public interface IListenNetwork
    {
        /// <summary>
        /// Callback for network state changed.
        /// </summary>
        void OnNetworkStatusChange(bool isAvailable, bool isReconnect);
    }
}
