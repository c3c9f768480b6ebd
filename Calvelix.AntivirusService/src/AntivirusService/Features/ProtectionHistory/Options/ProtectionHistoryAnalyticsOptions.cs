namespace Calvelix.AntivirusService.Features.ProtectionHistory.Options;

/// <summary>
/// Timing settings for the analytics that track how many protection history items exist.
/// </summary>
public record ProtectionHistoryAnalyticsOptions
{
    /// <summary>
    /// Name of the configuration section these settings are read from.
    /// </summary>
    public const string ConfigurationSection = "protectionHistoryAnalytics";
    
    /// <summary>
    /// How often should we send tracking event that keeps track of total number of individual protection history items. 
    /// </summary>
    public required TimeSpan ItemCountTrackingAnalyticsSendInterval { get; init; }
    
    /// <summary>
    /// How often should we check if threshold for the number of individual protection history items is reached.
    /// </summary>
    public required TimeSpan ItemCountAnalyticsCheckInterval { get; init; }
}
