/*
 * Asynchronous read and function-based upsert of a referral record per user id.
 */
namespace Calvelix.Persistence.Contracts.Referral;

public interface IReferralDataRepository
{
    Task<ReferralData> GetReferralData(string userId);
    Task UpsertReferralData(string userId, Func<ReferralData, ReferralData> update);
}
