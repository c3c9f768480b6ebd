namespace Calvelix.Domain.Resiliency
{
    /// <summary>
    /// Contract for IsRestrictedOrAreAllPortsBlocked change, useful for external observers.
    /// </summary>
    public interface IListenIsRestrictedOrAreAllPortsBlockedChanged
    {
        /// <summary>
        /// IsRestrictedOrAreAllPortsBlocked changed listener
        /// </summary>
        /// <param name="isRestrictedOrAreAllPortsBlocked">IsRestrictedOrAreAllPortsBlocked state indicator.</param>
        void OnIsRestrictedOrAreAllPortsBlockedChanged(bool isRestrictedOrAreAllPortsBlocked);
    }
}
