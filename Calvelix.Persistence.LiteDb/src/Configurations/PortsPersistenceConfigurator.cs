using LiteDB;
using Calvelix.Persistence.Contracts.RestrictionsData;

namespace Calvelix.Persistence.LiteDb.Configurations;

public static class PortsPersistenceConfigurator
{
    public static void ConfigurePortsDataModels()
    {
        // The port number is the document key, so a port is stored at most once.
        BsonMapper.Global.Entity<PortData>()
            .Id(x => x.Port, autoId: true);
    }
}
