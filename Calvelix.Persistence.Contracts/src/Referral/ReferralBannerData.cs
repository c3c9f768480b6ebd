/*
 * Immutable record holding an id and the time the banner was closed.
 */
namespace Calvelix.Persistence.Contracts.Referral;

public record ReferralBannerData
{
    public required string Id { get; init; }
    public required DateTimeOffset BannerClosedAt { get; init; }
}
