/*
 * Referral reward tier: none, free months only, or money and months.
 */
namespace Calvelix.Features.Referral.Models;

public enum RewardType
{
    None,
    Months,
    MoneyAndMonths
}
