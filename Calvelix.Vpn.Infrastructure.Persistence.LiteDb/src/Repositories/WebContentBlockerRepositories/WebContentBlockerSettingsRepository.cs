/*
 * Stores web content blocker settings as one WebContentBlockerConfigData document with id 1 in a
 * LiteDB collection, reached through the base class's Query and Execute helpers. Reads return that
 * document or map it to WebContentBlockerSettingsData. Partial updates read the current document,
 * copy it with the changed fields and upsert it back, and they fail if nothing is stored yet. Only
 * the overload taking a full WebContentBlockerConfigData can create the document.
 */
using LiteDB;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker.Mappers;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Configurations;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Options;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories.WebContentBlockerRepositories;

public class WebContentBlockerSettingsRepository : RepositoryBase<WebContentBlockerConfigData>, IWebContentBlockerSettingsRepository
{
    private const string CollectionName = "WebContentBlockerSettingsCollection";
    private const int ConstantId = 1;

    public WebContentBlockerSettingsRepository(ILiteDatabase database)
        : base(database, CollectionName)
    {
        // Runs on every construction and sets EmptyStringToNull to false on the global mapper,
        // which affects every collection using that mapper.
        WebContentBlockerSettingsDataConfiguration.Configure();
    }

    public async Task<WebContentBlockerSettingsData?> GetWebContentBlockerSettings()
    {
        WebContentBlockerConfigData? webContentBlockerConfigData = await Query(c => c.FindById(ConstantId));
        return webContentBlockerConfigData == null ? null : WebContentBlockerDataMapper.Map(webContentBlockerConfigData);
    }

    public async Task UpdateWebContentBlockerSettings(WebContentBlockerSettingsData data)
    {
        // Only these four fields are copied; State and any other fields of the stored document
        // keep their current values.
        await UpdateSettings(settings => settings with
        {
            DeviceName = data.DeviceName,
            IsEnabled = data.IsEnabled,
            IsProtected = data.IsProtected,
            BlockedWebCategoryIds = data.BlockedWebCategoryIds
        });
    }

    public async Task CleanWebContentBlockerSettings()
    {
        await Execute(c => c.DeleteAll());
    }

    public async Task UpdateDeviceName(string deviceName)
    {
        await UpdateSettings(settings => settings with
        {
            DeviceName = deviceName
        });
    }
    public async Task UpdateWebContentBlockerSettings(WebContentBlockerConfigData settings)
    {
        await Execute(c => c.Upsert(ConstantId, settings));
    }

    public async Task<WebContentBlockerConfigData?> GetWebContentBlockerConfigData()
    {
        return await Query(c => c.FindById(ConstantId));
    }

    public async Task UpdateDeviceProtection(bool isProtected)
    {
        await UpdateSettings(settings => settings with
        {
            IsProtected = isProtected
        });
    }

    public async Task UpdateState(WebContentBlockerDeviceState state)
    {
        await UpdateSettings(settings => settings with
        {
            State = state
        });
    }

    private async Task UpdateSettings(Func<WebContentBlockerConfigData, WebContentBlockerConfigData> update)
    {
        await Execute(collection =>
        {
            // Read and upsert run inside one Execute call; the throw surfaces when the document
            // was never created or was removed by CleanWebContentBlockerSettings.
            WebContentBlockerConfigData current = collection.FindById(ConstantId) ?? throw new InvalidOperationException("Can't update non existing database item");
            collection.Upsert(ConstantId, update(current));
        });

    }

}
