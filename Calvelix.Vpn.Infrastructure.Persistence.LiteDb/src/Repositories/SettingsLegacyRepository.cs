/*
 * Keeps all service settings in one document with the fixed id 1 in the ServiceSettings
 * collection, and offers typed getters and one setter per field. Each setter passes a lambda to
 * the private Save. Save reads the current document, or a fresh default ServiceSettings when none
 * exists, applies the lambda, and upserts the result under the same id. Getters read through
 * GetSettings, which falls back to defaults without writing anything, and copy selected fields
 * into smaller settings objects.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories;

using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Legacy;
using LiteDB;

public class SettingsLegacyRepository :
    RepositoryBase<ServiceSettings>,
    ISettingsRepository
{
    private const string ServiceSettingsCollection = "ServiceSettings";
    /// <summary>
    /// Every read and write in this class uses this id, so the class only ever touches one
    /// document.
    /// </summary>
    private const int ConstantId = 1;

    public SettingsLegacyRepository(ILiteDatabase database) 
        : base(database, ServiceSettingsCollection)
    {
    }

    public async Task SaveLastUsedVpnProtocol(int protocol)
    {
        // The with expression copies the stored record and changes only LastUsedVpnProtocol, so
        // fields written earlier by the other setters survive the upsert.
        await Save(settings => settings with { LastUsedVpnProtocol = protocol });
    }

    public async Task SavePauseVpnEnd(DateTime? pauseVpnEnd)
    {
        await Save(settings => settings with { PauseVpnEnd = pauseVpnEnd });
    }

    public async Task SaveIsIpSplitTunnelingEnabled(bool ipSplitTunnelingEnabled)
    {
        await Save(settings => settings with { IsIpSplitTunnelingEnabled = ipSplitTunnelingEnabled });
    }

    public async Task SaveBypassedIps(List<BypassedIp> bypassedIps)
    {
        await Save(settings => settings with { BypassedIps = bypassedIps });
    }

    public async Task<SplitTunnelingSettings> GetSplitTunnelingSettings()
    {
        var serviceSettings = await GetSettings();

        return new SplitTunnelingSettings
        {

            IsIpSplitTunnelingEnabled = serviceSettings.IsIpSplitTunnelingEnabled ,
            IsReverseAppSplitTunnelingEnabled = serviceSettings.IsReverseAppSplitTunnelingEnabled,
            IsSplitTunnelingEnabled = serviceSettings.IsSplitTunnelingEnabled,
            SplitTunnelingWebsites = serviceSettings.SplitTunnelingWebsites,
            BypassedIps = serviceSettings.BypassedIps,
        };
    }

    [Obsolete("Use GetKillSwitchSettings() from Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories.KillSwitchRepository.cs")]
    public async Task<KillSwitchSettings> GetKillSwitchSettings()
    {
        var serviceSettings = await GetSettings();

        return new KillSwitchSettings
        {
            IsIpRotatorEnabled = serviceSettings.IsIpRotatorEnabled,
            IsKillSwitchEnabled = serviceSettings.IsKillSwitchEnabled,
            IsStrictKillSwitchEnabled = serviceSettings.IsStrictKillSwitchEnabled,
            KillSwitchOption = serviceSettings.KillSwitchOption,
        };
    }

    public async Task<int> GetLastUsedVpnProtocol()
    {
        var serviceSettings = await GetSettings();
        return serviceSettings.LastUsedVpnProtocol;
    }

    private async Task<ServiceSettings> GetSettings()
    {
        // FindById yields null when id 1 is missing. The default returned then is never saved, so
        // reading before any save leaves the collection empty.
        return await Query(s => s.FindById(ConstantId) ?? new ServiceSettings());
    }
    
    private async Task Save(Func<ServiceSettings, ServiceSettings> update)
    {
        await Execute(s =>
        {
            // Without this fallback, the first save would pass null to the update lambda, and the
            // with expression inside it would throw.
            var settings = s.FindById(ConstantId) ?? new ServiceSettings();
            var updatedSettings = update(settings);
            // Upsert inserts the document under id 1 the first time and overwrites it afterwards,
            // so there is never a second copy.
            s.Upsert(ConstantId, updatedSettings);
        });
    }
}
