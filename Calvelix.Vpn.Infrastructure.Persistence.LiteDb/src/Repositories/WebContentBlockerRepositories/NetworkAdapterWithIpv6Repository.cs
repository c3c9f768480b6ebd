/*
 * Holds the adapters recorded as having IPv6 disabled, one document per adapter, in their own
 * collection. The primary constructor hands the collection name to the base class. Callers can
 * read the whole list, upsert a batch or delete everything.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories.WebContentBlockerRepositories;

using LiteDB;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

public class NetworkAdapterWithIpv6Repository(ILiteDatabase database)
    : RepositoryBase<NetworkAdapterWithIpv6Data>(database, DeviceInfoCollection),
        INetworkAdapterWithIpv6Repository
{
    private const string DeviceInfoCollection = "NetworkAdapterWithIpv6Collection";

    public async Task CleanAllNetworkAdapterConfigurations()
    {
        await Execute(c => c.DeleteAll());
    }

    public async Task<List<NetworkAdapterWithIpv6Data>> GetNetworkAdapterConfigurations()
    {
        return await Query(c => c.Query().ToList());
    }

    public async Task UpdateNetworkAdapterConfigurations(List<NetworkAdapterWithIpv6Data> networkAdapterConfigurations)
    {
        // Entries missing from the list are kept; only CleanAllNetworkAdapterConfigurations
        // removes stored adapters.
        await Execute(c => c.Upsert(networkAdapterConfigurations));
    }
}
