using Calvelix.Domain.NotificationCenter;

namespace Calvelix.NotificationCenter.Filtering;

/// <summary>
/// Simple feature filter. I.e. WindowsFilter, LocationsFilter, PlatformFilter.
/// </summary>
public interface INotificationCenterFeatureFilter
{
    /// <summary>
    /// Checks if it goes through a particular <see cref="NotificationCenterFeatureFilters"/>.
    /// </summary>
    /// <param name="featureFilters">Existing filters</param>
    /// <returns>If it goes through the filter.</returns>
    bool GoesThroughAllFilters(NotificationCenterFeatureFilters featureFilters);
}
