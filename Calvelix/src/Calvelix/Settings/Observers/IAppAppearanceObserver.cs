namespace Calvelix.Settings.Observers
{
    /// <summary>
    ///     Provides user's desired App Appearance preference.
    /// </summary>
    public interface IAppAppearanceObserver
    {
        /// <summary>
        ///     Gets whether the application is set to use Dark Mode.
        /// </summary>
        bool IsDarkMode { get; }

        /// <summary>
        ///     Initializes properties of this class with actual values.
        /// </summary>
        Task Initialize();
    }
}
