/*
 * Holds the host and timeout settings named by the InternetAvailability configuration section;
 * both must be set when an instance is created.
 */
namespace Calvelix.AntivirusService.Features.InternetAvailability.Options;

public record InternetAvailabilityOptions
{
    public const string ConfigurationSection = "InternetAvailability";

    public required string HostToCheckNoNet { get; init; }
    public required TimeSpan PingTimeout { get; init; }
}
