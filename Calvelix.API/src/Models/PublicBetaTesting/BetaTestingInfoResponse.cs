/*
 * Two required flags giving registration and activity state for beta testing.
 */
namespace Calvelix.API.Models.PublicBetaTesting;

public record BetaTestingInfoResponse
{
    public required bool IsRegistered { get; init; }
    public required bool IsActive { get; init; }
}
