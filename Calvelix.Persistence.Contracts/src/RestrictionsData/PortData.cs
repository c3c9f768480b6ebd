/*
 * Immutable record of a port number and whether it is open.
 */
namespace Calvelix.Persistence.Contracts.RestrictionsData;

public record PortData
{
    public required int Port { get; init; }

    public required bool IsOpen { get; init; }
}
