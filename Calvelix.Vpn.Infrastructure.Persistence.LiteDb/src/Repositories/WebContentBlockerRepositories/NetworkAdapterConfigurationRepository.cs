/*
 * Stores network adapter configurations, one document per adapter. Callers can read all of them or
 * only those of one adapter type, upsert a batch, or delete everything or a chosen set by
 * NetworkAdapterId. NetworkAdapterConfigurationDataConfigurator.Configure runs in the constructor,
 * before any query on the instance.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using LiteDB;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Configurations;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories.WebContentBlockerRepositories;

public class NetworkAdapterConfigurationRepository :
    RepositoryBase<NetworkAdapterConfigurationData>,
    INetworkAdapterConfigurationRepository
{
    private const string DeviceInfoCollection = "NetworkAdapterConfigurationsCollection";

    public NetworkAdapterConfigurationRepository(ILiteDatabase database)
        : base(database, DeviceInfoCollection)
    {
        NetworkAdapterConfigurationDataConfigurator.Configure();
    }

    public async Task<List<NetworkAdapterConfigurationData>> GetNetworkAdapterConfigurations()
    {
        return await Query(c => c.Query().ToList());
    }

    public async Task<List<NetworkAdapterConfigurationData>> GetNetworkAdapterConfigurationsByType(
        int type)
    {
        // LiteDB evaluates the Where as part of the query, so only documents whose
        // NetworkAdapterType equals type are turned into objects.
        return await Query(c => c.Query().Where(x => x.NetworkAdapterType == type).ToList());
    }

    public async Task SaveNetworkAdapterConfigurations(
        List<NetworkAdapterConfigurationData> networkAdapterConfigurations)
    {
        // Upsert inserts new adapters and overwrites existing ones by document id, but never
        // removes stored entries that are absent from the list.
        await Execute(c => c.Upsert(networkAdapterConfigurations));
    }

    public async Task CleanAllNetworkAdapterConfigurations()
    {
        await Execute(c => c.DeleteAll());
    }

    public async Task CleanNetworkAdapterConfigurations(List<Guid> networkAdapterIds)
    {
        // Matching uses NetworkAdapterId rather than the document id, and an empty list deletes
        // nothing.
        await Execute(c => c.DeleteMany(x => networkAdapterIds.Contains(x.NetworkAdapterId)));
    }
}
