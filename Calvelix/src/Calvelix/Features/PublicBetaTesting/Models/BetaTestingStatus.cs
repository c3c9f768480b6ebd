/*
 * Beta testing states: uninvited, active, inactive, or rejected.
 */
namespace Calvelix.Features.PublicBetaTesting.Models;

public enum BetaTestingStatus
{
    Uninvited,
    Active,
    Inactive,
    Rejected,
}
