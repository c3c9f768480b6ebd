/*
 * Pause settings from "vpnPauseOptions"; TickInterval is required and init-only.
 */
namespace Calvelix.Service.Features.VpnConnection.Options;

public record VpnPauseOptions
{
    public const string ConfigSection = "vpnPauseOptions";
    
    public required TimeSpan TickInterval { get; init; }
}
