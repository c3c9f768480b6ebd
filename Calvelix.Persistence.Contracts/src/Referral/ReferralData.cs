/*
 * Immutable referral record: id, link, and possible payouts counted in months and in money.
 */
namespace Calvelix.Persistence.Contracts.Referral;

public record ReferralData
{
    public required string Id { get; init; }
    public required int PossibleMonthPayout { get; init; }
    public required decimal PossibleMoneyPayout { get; init; }
    public required string Link { get; init; }
}
