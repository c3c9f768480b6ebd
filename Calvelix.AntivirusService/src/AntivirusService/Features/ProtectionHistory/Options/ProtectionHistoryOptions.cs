namespace Calvelix.AntivirusService.Features.ProtectionHistory.Options;

/// <summary>
/// Settings for cleanup and retention of protection history items. Every property is required, so
/// each one must be set when an instance is created.
/// </summary>
public record ProtectionHistoryOptions
{
    /// <summary>
    /// Name of the configuration section these cleanup and retention settings are read from.
    /// </summary>
    public const string ConfigurationSection = "protectionHistory";
    
    /// <summary>
    /// How often should we run cleanup operation for protection history.
    /// </summary>
    public required TimeSpan CleanupCheckInterval { get; init; }
    
    /// <summary>
    /// How much time should protection history items be stored for. Time is calculated from present time to item creation time.
    /// </summary>
    public required TimeSpan ProtectionHistoryRetentionPeriod { get; init; }
    
    /// <summary>
    /// This limit defines how many protection history event items should be stored in app internal storage at any point in time.
    /// Event items are responsible for capturing events from modules such as scanning, real-time protection etc.
    /// </summary>
    public required int EventItemCountLimit { get; init; }
    
    /// <summary>
    /// How many items should be (soft) deleted in a single cleanup operation.
    /// </summary>
    public required int CleanupBatchSize { get; init; }
    
    /// <summary>
    /// A "soft" limit on how many protection history items there can be in storage before cleanup is called.
    /// </summary>
    public required int ItemLimit { get; init; }
}
