namespace Calvelix.Settings.Observers
{
    /// <summary>
    ///     Provides user's desired Kill Switch feature preferences.
    /// </summary>
    public interface IKillSwitchObserver
    {
        /// <summary>
        ///     Gets whether the Kill Switch is enabled.
        /// </summary>
        bool IsKillSwitchEnabled { get; }
    }
}
