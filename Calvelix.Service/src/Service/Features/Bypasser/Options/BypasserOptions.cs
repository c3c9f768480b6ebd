/*
 * Bypasser settings, giving the driver name used for driver lookups and start, and the whitelisted
 * application paths.
 */
namespace Calvelix.Service.Features.Bypasser.Options;

public record BypasserOptions
{
    public required string DriverName { get; init; }
    public required string[] WhiteListedAppPaths { get; init; }
}
