/*
 * Declares async beta-testing data keyed by user id; the upsert takes a function that maps the
 * current record to its replacement.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Persistence.Contracts.UserData
{
    public interface IBetaTestingUserRepository
    {
        Task<BetaTestingUserData> GetBetaTestingData(String userId);
        Task UpsertBetaTestingData(String userId, Func<BetaTestingUserData, BetaTestingUserData> update);
    }
}
