/*
 * Keeps port records in the "PortsData" collection. Callers can read every record back as a list
 * or upsert a batch inside one Execute call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using LiteDB;

using Calvelix.Persistence.Contracts.RestrictionsData;
using Calvelix.Persistence.LiteDb.Configurations;
using Calvelix.Utilities;

namespace Calvelix.Persistence.LiteDb.Repositories.RestrictionsData;

public class PortsDataRepository : RepositoryBase<PortData>, IPortsDataRepository
{
    private const string PortsDataCollection = "PortsData";

    public PortsDataRepository(ILiteDatabase database) : base(database, PortsDataCollection)
    {
        // This runs on every construction. The analytics repositories instead run their setup
        // once, in static constructors.
        PortsPersistenceConfigurator.ConfigurePortsDataModels();
    }

    public async Task<IReadOnlyCollection<PortData>> GetPortsData() =>
        await Query(c => c.Query().ToList());

    public async Task UpsertPortsData(IReadOnlyCollection<PortData> portsData) =>
        await Execute(collection =>
        {
            // Each item gets its own Upsert call, all under one lock acquisition; an empty input
            // writes nothing.
            portsData.ForEach(x => collection.Upsert(x));
        });
}
