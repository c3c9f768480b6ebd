/*
 * Immutable settings for one protocol attempt: attempt count, post-quantum flag and
 * manual-location flag.
 */
namespace Calvelix.Service.Features.VpnConnection.Contexts;

public record ProtocolContext
{
    public required int AttemptCount { get; init; }

    public required bool IsPostQuantumEnabled { get; init; }

    public required bool IsManualLocation { get; init; }
}
