using System.Globalization;

namespace Calvelix.Settings.Observers
{
    /// <summary>
    ///     Provides user's desired Culture preferences.
    /// </summary>
    public interface ICultureObserver
    {
        /// <summary>
        ///     Gets the current culture.
        /// </summary>
        CultureInfo Current { get; }

        /// <summary>
        ///     Initializes properties of this class with actual values.
        /// </summary>
        Task Initialize();
    }
}
