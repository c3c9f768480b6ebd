/*
 * Stores a single AvailableDomainData document under id 1, which is replaced whole on each update
 * and read back as stored.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.AvailableDomain;

using LiteDB;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories
{
    public class AvailableDomainRepository : RepositoryBase<AvailableDomainData>, IAvailableDomainRepository
    {
        private const string AvailableDomainCollection = "AvailableDomainData";

        private const int ConstantId = 1;

        public AvailableDomainRepository(ILiteDatabase database)
            : base(database, AvailableDomainCollection)
        {
        }


        public async Task<AvailableDomainData> GetAvailableDomain()
        {
            // FindById finds no document until the first update, so this returns null until then.
            return await Query(c => c.FindById(ConstantId));
        }

        public async Task UpdateAvailableDomain(AvailableDomainData availableDomainData)
        {
            // Upsert inserts the document on the first call and replaces the id 1 document after
            // that.
            await Execute(c => c.Upsert(ConstantId, availableDomainData));
        }
    }
}
