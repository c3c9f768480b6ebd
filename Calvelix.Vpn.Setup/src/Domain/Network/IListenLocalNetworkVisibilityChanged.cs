namespace Calvelix.Domain.Network
{
    /// <summary>
    /// Listens for service state changes and the app visibility changes.
    /// </summary>
    public interface IListenLocalNetworkVisibilityChanged
    {
        /// <summary>
        /// Delegates the app local network visibility.
        /// </summary>
        /// <param name="isVisible">Shows whether the local network is visible, or not.</param>
        bool OnLocalNetworkVisibilityChanged(bool isVisible);
    }
}
