/*
 * Keeps one beta-testing record per user id. Reads use FindOne, which gives null for an unknown
 * id. Changes go through a read-modify-write that starts from a default record when none exists.
 */
using System;
using System.Threading.Tasks;

using LiteDB;

using Calvelix.Persistence.Contracts.UserData;

namespace Calvelix.Persistence.LiteDb.Repositories.UserData;

public class BetaTestingUserRepository : RepositoryBase<BetaTestingUserData>, IBetaTestingUserRepository
{
    private const string BetaTestingDataCollection = "BetaTestingData";

    public BetaTestingUserRepository(ILiteDatabase database) : base(database, BetaTestingDataCollection)
    {
    }

    public async Task<BetaTestingUserData> GetBetaTestingData(string userId) =>
        await Query(c => c.FindOne(x => x.Id == userId));

    public async Task UpsertBetaTestingData(string userId, Func<BetaTestingUserData, BetaTestingUserData> update) =>
        await Execute(c =>
        {
            // The read, the update and the upsert all happen inside one Execute delegate. An
            // unknown user starts from GetDefaultData with every flag false. Whatever the update
            // delegate returns is what gets stored.
            var data = c.FindOne(x => x.Id == userId) ?? GetDefaultData(userId);
            data = update(data);
            c.Upsert(data);
        });

    private static BetaTestingUserData GetDefaultData(string id) => new() { Id = id, IsActive = false, IsRegistered = false, IsRejected = false };
}
