/*
 * Declares async storage of port data, which is both upserted and read back as a read-only
 * collection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Persistence.Contracts.RestrictionsData
{
    public interface IPortsDataRepository
    {
        Task UpsertPortsData(IReadOnlyCollection<PortData> portsData);
        Task<IReadOnlyCollection<PortData>> GetPortsData();
    }
}
