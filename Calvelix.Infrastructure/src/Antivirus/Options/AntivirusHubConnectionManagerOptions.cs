/*
 * Connection settings for the antivirus hub, with ConfigurationSection naming the configuration
 * section these settings belong to.
 */
namespace Calvelix.Infrastructure.Antivirus.Options
{
    public record AntivirusHubConnectionManagerOptions
    {
        public const string ConfigurationSection = "AntivirusConnection";
        public required TimeSpan ServiceStartTimeout { get; init; }

        public required int RetryConnectionCount { get; init; }
    }
}
