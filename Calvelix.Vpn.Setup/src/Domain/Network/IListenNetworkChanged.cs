namespace Calvelix.Domain.Network
{
    /// <summary>
    /// Interface implementing components can listen to Network changes.
    /// </summary>
    public interface IListenNetworkChanged
    {
        /// <summary>
        /// Callback for network state changed.
        /// </summary>
        void OnNetworkChanged();
    }
}
