
/*
 * Bundles a referral link with its possible money and month payouts, reward kind and opening
 * source, all required at creation.
 */
namespace Calvelix.Features.Referral.Models;

public record ReferralWithSocialsContext
{
	public required string Link { get; init; }

	public required decimal PossibleMoneyPayout { get; init; }

	public required int PossibleMonthPayout { get; init; }

	public required RewardType Reward { get; init; }

	public required ReferralOpenedVia OpenedVia { get; init; }
}
