/*
 * Holds a user's referral link and possible payouts, and derives the reward kind and referral
 * eligibility from them.
 */
namespace Calvelix.Features.Referral.Models;

public record ReferralInfo
{
	/// <summary>
	/// Empty if user is ineligible.
	/// </summary>
	public required string Link { get; init; }

	public required decimal PossibleMoneyPayout { get; init; }

	public required int PossibleMonthPayout { get; init; }

	/// <summary>
	/// Money outranks months, so money 5 with months 2 gives MoneyAndMonths and zero money with
	/// months 2 gives Months.
	/// </summary>
	public RewardType Reward => PossibleMoneyPayout > 0
		? RewardType.MoneyAndMonths
		: PossibleMonthPayout > 0
			? RewardType.Months
			: RewardType.None;

	public bool IsAllowedToRefer => !string.IsNullOrEmpty(Link);
}
