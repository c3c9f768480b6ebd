/*
 * Stores RestrictedModeData as a single document under id 1, which is read back as stored and
 * replaced whole on update.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.RestrictedMode;

using LiteDB;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories
{
    public class RestrictedModeRepository : RepositoryBase<RestrictedModeData>, IRestrictedModeRepository
    {
        private const string RestrictedModeCollection = "RestrictedModeData";

        private const int ConstantId = 1;

        public RestrictedModeRepository(ILiteDatabase database)
            : base(database, RestrictedModeCollection)
        {
        }


        public async Task<RestrictedModeData> GetRestrictedMode()
        {
            // Returns null when nothing has been stored yet.
            return await Query(c => c.FindById(ConstantId));
        }

        public async Task UpdateRestrictedMode(RestrictedModeData restrictedModeData)
        {
            // Upsert makes the first call an insert and each later call a full replacement of the
            // stored document.
            await Execute(c => c.Upsert(ConstantId, restrictedModeData));
        }
    }
}
