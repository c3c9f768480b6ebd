using System;

namespace Calvelix.API.Antivirus.Features.ProxyMonitoring.Options;

/// <summary>
/// Represents the options for the proxy health check client.
/// </summary>
public record ProxyHealthCheckOptions
{
    /// <summary>
    /// The configuration section of the <see cref="ProxyHealthCheckOptions"/>.
    /// </summary>
    public const string ConfigurationSection = nameof(ProxyHealthCheckOptions);

    /// <summary>
    /// Gets the URL that should be perceived as a successful proxy health check.
    /// </summary>
    public required string HealthCheckUrl { get; init; }
        
    /// <summary>
    /// Gets the request timeout.
    /// </summary>
    public required TimeSpan RequestTimeout { get; init; }
}
