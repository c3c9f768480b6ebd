using Calvelix.Domain.Updates;

namespace Calvelix.Settings.Observers;

/// <summary>
/// Provides whether an application update is needed and its details.
/// </summary>
public interface IAppUpdateObserver
{
    /// <summary>
    ///     Gets a value determining if an application needs to be updated.
    /// </summary>
    bool IsUpdateNeeded { get; }

    /// <summary>
    ///     Gets information about update.
    /// </summary>
    UpdateInfo UpdateInfo { get; }
}
