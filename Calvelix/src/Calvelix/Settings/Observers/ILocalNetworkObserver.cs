namespace Calvelix.Settings.Observers
{
    /// <summary>
    ///     Provides user's desired Local Network preferences.
    /// </summary>
    public interface ILocalNetworkObserver : Domain.IInitialization
    {
        /// <summary>
        ///     Gets whether the LocalNetworkAccess feature is visible.
        /// </summary>
        bool IsVisible { get; }
    }
}
