/*
 * Persists the clean-web on/off state as a single document under id 1 in the "CleanWebSettings"
 * collection.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.CleanWeb;

using LiteDB;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories
{
    public class CleanWebRepository : RepositoryBase<CleanWebData>, ICleanWebRepository
    {
        private const string CleanWebSettings = "CleanWebSettings";

        private const int ConstantId = 1;

        public CleanWebRepository(ILiteDatabase database) 
            : base(database, CleanWebSettings)
        {
        }

        public async Task SaveCleanWebState(bool isEnabled)
        {
            // Each save writes a new document, so the stored record holds only the flag given
            // here.
            await Execute(c => c.Upsert(ConstantId, new CleanWebData
            {
                IsCleanWebEnabled = isEnabled
            }));
        }

        public async Task<CleanWebData> GetCleanWebData()
        {
            // Returns null when the state has never been saved.
            return await Query(c => c.FindById(ConstantId));
        }
    }
}
