namespace Calvelix.Domain.Features;

/// <summary>
/// Provides an event notification on when app feature availability changes.
/// </summary>
public interface IFeatureAvailabilityNotifier
{
    /// <summary>
    /// Raised with the list of features whose availability changed.
    /// </summary>
    event EventHandler<IReadOnlyList<AvailableFeature>> FeatureAvailabilityChanged;
}
