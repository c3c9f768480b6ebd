/*
 * Holds settings for the VPN hub connector. All three values are required, so code that creates it
 * without any of them does not compile.
 */
namespace Calvelix.Infrastructure.ApplicationCommunication.Options;

public record VpnHubConnectorOptions
{
    public const string ConfigurationSection = "vpnHubConnectorOptions";
    
    public required string ServiceName { get; init; }
    public required TimeSpan ServiceStartTimeout { get; init; }
    public required int RetryConnectionCount { get; init; }
}
