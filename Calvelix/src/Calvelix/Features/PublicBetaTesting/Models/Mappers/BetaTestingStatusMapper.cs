/*
 * Converts stored beta user data to a BetaTestingStatus. Arms are tried in order, so registered
 * data maps to Active or Inactive even if it is also rejected, and data that is neither registered
 * nor rejected is Uninvited.
 */
using Calvelix.Persistence.Contracts.UserData;

namespace Calvelix.Features.PublicBetaTesting.Models.Mappers;

public static class BetaTestingStatusMapper
{
    public static BetaTestingStatus ToBetaTestingStatus(this BetaTestingUserData data)
    {
        return data switch
        {
            _ when data.IsRegistered && data.IsActive => BetaTestingStatus.Active,
            _ when data.IsRegistered && !data.IsActive => BetaTestingStatus.Inactive,
            _ when data.IsRejected => BetaTestingStatus.Rejected,
            _ => BetaTestingStatus.Uninvited
        };
    }
}
