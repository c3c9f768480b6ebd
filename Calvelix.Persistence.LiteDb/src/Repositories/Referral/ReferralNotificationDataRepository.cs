/*
 * Keeps one notification record per user in a LiteDB collection, keyed by user id. An update reads
 * the stored record, or a fresh default when none exists, hands it to the caller's function and
 * writes back the result.
 */
namespace Calvelix.Persistence.LiteDb.Repositories.Referral;

using System;
using System.Threading.Tasks;
using global::LiteDB;
using Calvelix.Persistence.Contracts.Referral;

public class ReferralNotificationDataRepository : RepositoryBase<ReferralNotificationData>, IReferralNotificationDataRepository
{
    private const string ReferralNotificationDataCollection = "ReferralNotificationData";
    
    public ReferralNotificationDataRepository(ILiteDatabase database)
        : base(database, ReferralNotificationDataCollection)
    {
    }
    
    public async Task<ReferralNotificationData> GetReferralNotificationData(string userId)
    {
        return await Query(c => c.FindOne(x => x.Id == userId));
    }
    
    public async Task UpsertReferralNotificationData(
        string userId,
        Func<ReferralNotificationData, ReferralNotificationData> update)
    {
        await Execute(c =>
        {
            var data = c.FindOne(x => x.Id == userId) ?? GetDefaultData(userId);

            data = update(data);

            c.Upsert(data);
        });
    }

    /// <summary>
    /// Both timestamps come from separate UtcNow reads taken when a missing record is first
    /// updated, so they may differ by a tick. Both the dismiss flag and the dismiss count start
    /// cleared.
    /// </summary>
    private static ReferralNotificationData GetDefaultData(string id) => new()
    {
        Id = id,
        LastNotificationClosedAt = DateTimeOffset.UtcNow,
        WasLastNotificationDismissed = false,
        TotalDismissCount = 0,
        NotificationCounterStartedAt = DateTimeOffset.UtcNow
    };
}
