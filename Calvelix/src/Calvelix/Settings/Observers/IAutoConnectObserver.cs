using Calvelix.Domain;
using Calvelix.Domain.Locations;

namespace Calvelix.Settings.Observers;

/// <summary>
///     Provides user's desired Auto Connect feature preferences.
/// </summary>
public interface IAutoConnectObserver : IInitialization
{
    /// <summary>
    ///     Gets whether the Auto Connect is enabled.
    /// </summary>
    bool IsAutoConnectEnabled { get; }

    /// <summary>
    ///     Gets the Auto Connect location.
    /// </summary>
    Location AutoConnectLocation { get; }
}
