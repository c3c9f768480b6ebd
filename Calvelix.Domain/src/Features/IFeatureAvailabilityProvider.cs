namespace Calvelix.Domain.Features;

/// <summary>
/// Provides current app feature availability.
/// </summary>
public interface IFeatureAvailabilityProvider
{
    /// <summary>
    /// Gets a value indicating whether chosen feature is available to user.
    /// </summary>
    /// <param name="feature">Feature to check availability for.</param>
    /// <returns>Application feature availability value.</returns>
    Task<bool> IsFeatureAvailable(AvailableFeature feature);
}
