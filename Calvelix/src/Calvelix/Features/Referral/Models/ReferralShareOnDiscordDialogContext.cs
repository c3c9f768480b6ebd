
/*
 * Carries the referral link, reward kind and how the dialog was opened, all set once at creation.
 */
namespace Calvelix.Features.Referral.Models;

public record ReferralShareOnDiscordDialogContext
{
	public required string Link { get; init; }

	public required RewardType Reward { get; init; }

	public required ReferralOpenedVia OpenedVia { get; init; }
}
