/*
 * Asynchronous read and function-based upsert of one user's banner record.
 */
namespace Calvelix.Persistence.Contracts.Referral;

public interface IReferralBannerDataRepository
{
    Task<ReferralBannerData> GetReferralBannerData(string userId);
    Task UpsertReferralBannerData(string userId, Func<ReferralBannerData, ReferralBannerData> update);
}
