/*
 * Stores the DNS filter settings as a single document under id 1, with get, replace and clear
 * operations. DnsFilterSettingsConfigurator.Configure runs in the constructor, before any of them
 * can be called on the instance.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories.WebContentBlockerRepositories;

using LiteDB;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Configurations;

public class DnsFilterSettingsRepository :
    RepositoryBase<DnsFilterSettingsData>,
    IDnsFilterSettingsRepository
{
    private const string CollectionName = "DnsFilterSettingsCollection";
    private const int ConstantId = 1;

    public DnsFilterSettingsRepository(ILiteDatabase database)
        : base(database, CollectionName)
    {
        DnsFilterSettingsConfigurator.Configure();
    }

    public async Task<DnsFilterSettingsData?> GetDnsFilterSettings()
    {
        // Yields null when no document has been saved yet, with no default substituted.
        return await Query<DnsFilterSettingsData?>(c => c.FindById(ConstantId));
    }

    public async Task UpdateDnsFilterSettings(DnsFilterSettingsData settings)
    {
        await Execute(c => c.Upsert(ConstantId, settings));
    }

    public async Task CleanDnsFilterSettings()
    {
        // Removes every document in the collection, not only id 1, so a later get returns null.
        await Execute(c => c.DeleteAll());
    }
}
