/*
 * Keeps one referral record per user in a LiteDB collection, keyed by user id. A lookup gives null
 * when the user has no record.
 */
namespace Calvelix.Persistence.LiteDb.Repositories.Referral;

using System;
using System.Threading.Tasks;
using global::LiteDB;
using Calvelix.Persistence.Contracts.Referral;

public class ReferralDataRepository : RepositoryBase<ReferralData>, IReferralDataRepository
{
    private const string ReferralDataCollection = "ReferralData";
    
    public ReferralDataRepository(ILiteDatabase database)
        : base(database, ReferralDataCollection)
    {
    }
    
    public async Task<ReferralData?> GetReferralData(string userId)
    {
        return await Query(c => c.FindOne(x => x.Id == userId));
    }
    
    public async Task UpsertReferralData(string userId, Func<ReferralData, ReferralData> update)
    {
        await Execute(c =>
        {
            // A missing record is replaced by a zeroed default, so the update function always
            // receives a non-null object.
            var data = c.FindOne(x => x.Id == userId) ?? GetDefaultData(userId);

            // The returned object is the one saved, so the function may build a new instance
            // instead of changing its argument.
            data = update(data);

            c.Upsert(data);
        });
    }

    private static ReferralData GetDefaultData(string id) => new()
    {
        Id = id,
        PossibleMonthPayout = 0,
        PossibleMoneyPayout = 0.00m,
        Link = null
    };
}
