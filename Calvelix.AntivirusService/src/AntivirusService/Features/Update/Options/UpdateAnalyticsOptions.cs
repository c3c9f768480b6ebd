/*
 * Holds two required update analytics settings, a host string and a ping timeout.
 */
namespace Calvelix.AntivirusService.Features.Update.Options;

public record UpdateAnalyticsOptions
{
    public const string ConfigurationSection = "UpdateAnalytics";

    public required string HostToCheckNoNet { get; init; }

    public required TimeSpan PingTimeout { get; init; }
}
