namespace Calvelix.Domain.Resiliency
{
    /// <summary>
    /// Contract for RestrictedMode change, useful for external observers.
    /// </summary>
    public interface IListenRestrictedModeStateChanged
    {
        /// <summary>
        /// RestrictedMode changed listener
        /// </summary>
        /// <param name="state">RestrictedMode state.</param>
        void OnRestrictedModeStateChanged(IRestrictedModeState state);
    }
}
