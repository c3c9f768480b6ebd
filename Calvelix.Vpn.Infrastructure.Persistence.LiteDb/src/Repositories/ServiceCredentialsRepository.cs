/*
 * Keeps one ServiceCredentialsData document under id 1, which can be read, replaced whole or
 * deleted. After a delete, reads return null until the next update.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.ServiceCredentials;

using LiteDB;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories
{
    public class ServiceCredentialsRepository : RepositoryBase<ServiceCredentialsData>, IServiceCredentialsRepository
    {
        private const string ServiceCredentialsCollection = "ServiceCredentialsData";

        private const int ConstantId = 1;

        public ServiceCredentialsRepository(ILiteDatabase database)
            : base(database, ServiceCredentialsCollection)
        {
        }

        public async Task DeleteServiceCredentials()
        {
            // Deleting when no document exists does nothing, and the result of Delete is
            // discarded.
            await Execute(c => c.Delete(ConstantId));
        }

        public async Task<ServiceCredentialsData> GetServiceCredentials()
        {
            // Returns null when no credentials are stored.
            return await Query(c => c.FindById(ConstantId));
        }

        public async Task UpdateServiceCredentials(ServiceCredentialsData serviceCredentialsData)
        {
            await Execute(c => c.Upsert(ConstantId, serviceCredentialsData));
        }
    }
}
