namespace Calvelix.Domain.Resiliency.Events
{
    /// <summary>
    /// Contract for ExternalUserDataIsRestricted change, useful for external observers.
    /// </summary>
    public interface IListenExternalUserDataIsRestrictedChanged
    {
        /// <summary>
        /// ExternalUserDataIsRestrictedChanged event listener.
        /// </summary>
        /// <param name="isRestricted">ExternalUserData's IsRestricted state indicator.</param>
        void OnExternalUserDataIsRestrictedChanged(bool isRestricted);
    }
}
