/*
 * Keeps one banner record per user in a LiteDB collection, keyed by user id. An update loads the
 * stored record, or a default when none exists, passes it through the caller's function and saves
 * whatever that function returns.
 */
namespace Calvelix.Persistence.LiteDb.Repositories.Referral;

using System;
using System.Threading.Tasks;
using global::LiteDB;
using Calvelix.Persistence.Contracts.Referral;

public class ReferralBannerDataRepository : RepositoryBase<ReferralBannerData>, IReferralBannerDataRepository
{
    private const string ReferralBannerDataCollection = "ReferralBannerData";
    
    public ReferralBannerDataRepository(ILiteDatabase database)
        : base(database, ReferralBannerDataCollection)
    {
    }
    
    public async Task<ReferralBannerData> GetReferralBannerData(string userId)
    {
        return await Query(c => c.FindOne(x => x.Id == userId));
    }
    
    public async Task UpsertReferralBannerData(
        string userId,
        Func<ReferralBannerData, ReferralBannerData> update)
    {
        await Execute(c =>
        {
            var data = c.FindOne(x => x.Id == userId) ?? GetDefaultData(userId);

            data = update(data);

            c.Upsert(data);
        });
    }

    /// <summary>
    /// A user with no stored record starts with BannerClosedAt at DateTimeOffset.MinValue, which is
    /// earlier than any real timestamp.
    /// </summary>
    private static ReferralBannerData GetDefaultData(string id) => new()
    {
        Id = id,
        BannerClosedAt = DateTimeOffset.MinValue
    };
}
