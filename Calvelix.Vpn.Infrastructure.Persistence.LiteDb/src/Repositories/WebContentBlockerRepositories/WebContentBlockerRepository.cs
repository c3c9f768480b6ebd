/*
 * Puts one façade over four storage components: web content blocker settings, categories, DNS
 * filter settings, and adapters with IPv6 disabled. Every data method awaits a single call on one
 * of them and adds no logic of its own, so ordering and persistence rules come from those
 * components. The class also owns their disposal: Dispose releases all four, and a flag guards
 * against doing it twice.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories.WebContentBlockerRepositories;

using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

public class WebContentBlockerRepository : IWebContentBlockerRepository
{
    private readonly IWebContentBlockerSettingsRepository _settingsRepository;
    private readonly IWebContentBlockerCategoryRepository _categoryRepository;
    private readonly IDnsFilterSettingsRepository _dnsSettingsRepository;
    private readonly INetworkAdapterWithIpv6Repository _networkAdapterWithIpv6Repository;
    /// <summary>
    /// This is set only after all four disposals return. If one of them throws, the flag stays
    /// false, and a later Dispose call repeats every call, including those that already ran.
    /// </summary>
    private bool _disposed;

    public WebContentBlockerRepository(
        IWebContentBlockerSettingsRepository settingsRepository,
        IWebContentBlockerCategoryRepository categoryRepository,
        IDnsFilterSettingsRepository dnsSettingsRepository,
        INetworkAdapterWithIpv6Repository networkAdapterWithIpv6Repository)
    {
        _settingsRepository = settingsRepository;
        _categoryRepository = categoryRepository;
        _dnsSettingsRepository = dnsSettingsRepository;
        _networkAdapterWithIpv6Repository = networkAdapterWithIpv6Repository;
    }

    public void Dispose()
    {
        // Once the first call has finished, repeated calls return here, so each component sees
        // Dispose at most once through this object.
        if (_disposed)
        {
            return;
        }

        _settingsRepository.Dispose();
        _categoryRepository.Dispose();
        _dnsSettingsRepository.Dispose();
        _networkAdapterWithIpv6Repository.Dispose();

        _disposed = true;
    }

    public async Task<WebContentBlockerSettingsData?> GetWebContentBlockerSettings()
    {
        return await _settingsRepository.GetWebContentBlockerSettings();
    }

    public async Task SaveWebContentBlockerSettings(WebContentBlockerSettingsData settings)
    {
        await _settingsRepository.UpdateWebContentBlockerSettings(settings);
    }

    public async Task SaveWebContentBlockerData(WebContentBlockerConfigData settings)
    {
        // This has the same target name as SaveWebContentBlockerSettings but takes a
        // WebContentBlockerConfigData, so the call binds according to that argument type.
        await _settingsRepository.UpdateWebContentBlockerSettings(settings);
    }

    public async Task SaveWebContentBlockerDeviceProtectionSetting(bool isProtected)
    {
        // This does the same as SaveWebContentBlockerProtectionState below: both pass the flag
        // unchanged to UpdateDeviceProtection.
        await _settingsRepository.UpdateDeviceProtection(isProtected);
    }

    public async Task<List<WebContentBlockerCategory>> GetWebContentBlockerCategories()
    {
        return await _categoryRepository.GetWebContentBlockerCategories();
    }

    public async Task SaveWebContentBlockerCategories(List<WebContentBlockerCategory> categories)
    {
        // The category component deletes the stored categories and then inserts this list, so the
        // result is exactly the given list.
        await _categoryRepository.UpdateWebContentBlockerCategories(categories);
    }

    public async Task<DnsFilterSettingsData?> GetDnsFilterSettings()
    {
        return await _dnsSettingsRepository.GetDnsFilterSettings();
    }

    public async Task SaveDnsFilterSettings(DnsFilterSettingsData settings)
    {
        await _dnsSettingsRepository.UpdateDnsFilterSettings(settings);
    }

    public async Task CleanDnsFilterSettings()
    {
        await _dnsSettingsRepository.CleanDnsFilterSettings();
    }

    public async Task CleanWebContentBlockerSettings()
    {
        await _settingsRepository.CleanWebContentBlockerSettings();
    }

    public async Task SaveWebContentBlockerState(WebContentBlockerDeviceState state)
    {
        await _settingsRepository.UpdateState(state);
    }

    public async Task SaveWebContentBlockerDeviceName(string? deviceName)
    {
        await _settingsRepository.UpdateDeviceName(deviceName);
    }

    public async Task<WebContentBlockerConfigData?> GetWebContentBlockerConfigData()
    {
        return await _settingsRepository.GetWebContentBlockerConfigData();
    }

    public async Task<List<NetworkAdapterWithIpv6Data>> GetAdaptersWithDisabledIpv6()
    {
        // Returns the whole stored list, and any filtering is left to the caller.
        return await _networkAdapterWithIpv6Repository.GetNetworkAdapterConfigurations();
    }

    public async Task SaveAdaptersWithDisabledIpv6(List<NetworkAdapterWithIpv6Data> adapters)
    {
        await _networkAdapterWithIpv6Repository.UpdateNetworkAdapterConfigurations(adapters);
    }

    public async Task CleanAllAdaptersWithDisabledIpv6()
    {
        await _networkAdapterWithIpv6Repository.CleanAllNetworkAdapterConfigurations();
    }

    public async Task SaveWebContentBlockerProtectionState(bool isProtected)
    {
        await _settingsRepository.UpdateDeviceProtection(isProtected);
    }
}
