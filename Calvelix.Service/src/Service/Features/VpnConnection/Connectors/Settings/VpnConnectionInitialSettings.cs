/*
 * Immutable record with one required flag telling whether a connection happened before.
 */
namespace Calvelix.Service.Features.VpnConnection.Connectors.Settings;

public record VpnConnectionInitialSettings
{
    public required bool HasPreviouslyConnected { get; init; }
}
