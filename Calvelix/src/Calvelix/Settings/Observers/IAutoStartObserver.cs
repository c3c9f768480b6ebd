using Calvelix.Domain;

namespace Calvelix.Settings.Observers
{
    /// <summary>
    ///     Provides user's desired Auto Start preferences.
    /// </summary>
    public interface IAutoStartObserver : IInitialization
    {
        /// <summary>
        ///     Gets whether the OS is set to start the application with the OS.
        /// </summary>
        bool OsAutoStartEnabled { get; }

        /// <summary>
        ///     Gets whether the Start Minimized is enabled.
        /// </summary>
        bool StartMinimizedEnabled { get; }
    }
}
