namespace Calvelix.AntivirusService.Features.ProxyMonitoring.Options;

public record ProxyMonitoringOptions
{
    /// <summary>
    /// Section name follows the record name, so renaming the record changes the configuration
    /// section read.
    /// </summary>
    public const string ConfigurationSection = nameof(ProxyMonitoringOptions);
    
    /// <summary>
    /// Time interval between periodic proxy status checks by trigger
    /// </summary>
    public required TimeSpan ProxyStatusCheckInterval { get; init; }
}
