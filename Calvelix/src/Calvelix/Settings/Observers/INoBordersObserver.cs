using Calvelix.Domain;

namespace Calvelix.Settings.Observers;

/// <summary>
///     Provides user's desired No Borders feature preferences.
/// </summary>
public interface INoBordersObserver : IInitialization
{
    /// <summary>
    ///     Gets whether the No Borders feature is enabled.
    /// </summary>
    bool IsEnabled { get; }
}
