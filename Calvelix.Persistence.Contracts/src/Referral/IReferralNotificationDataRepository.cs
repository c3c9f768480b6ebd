/*
 * Reads a user's notification record, or upserts it through a function mapping the current record
 * to the new one.
 */
namespace Calvelix.Persistence.Contracts.Referral;

public interface IReferralNotificationDataRepository
{
    Task<ReferralNotificationData> GetReferralNotificationData(string userId);
    Task UpsertReferralNotificationData(string userId, Func<ReferralNotificationData, ReferralNotificationData> update);
}
