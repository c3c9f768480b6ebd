namespace Calvelix.Domain.ExternalUserData
{
    /// <summary>
    ///     Contract for external user data change, useful for external observers.
    /// </summary>
    public interface IListenExternalUserDataChange
    {
        /// <summary>
        ///     User external data changed listener
        /// </summary>
        /// <param name="info">User data.</param>
        void OnExternalUserDataChanged(ExternalUserDataInfo info);
    }
}
