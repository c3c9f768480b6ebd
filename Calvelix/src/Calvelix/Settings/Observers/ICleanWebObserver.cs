using Calvelix.Domain;

namespace Calvelix.Settings.Observers;

/// <summary>
///     Provides user's desired Clean Web feature preferences.
/// </summary>
public interface ICleanWebObserver : IInitialization
{
    /// <summary>
    ///     Gets whether the Clean Web feature is enabled.
    /// </summary>
    bool IsCleanWebEnabled { get; }
}
