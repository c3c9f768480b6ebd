/*
 * Persistence contract for the web content blocker. Settings, config data, the category list, DNS
 * filter settings and the adapters with IPv6 disabled each have a getter and a saver. The device
 * name, protection state, device state and device protection setting are saved one at a time. DNS
 * filter settings, the IPv6-disabled adapters and the blocker settings can also be cleared.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

public interface IWebContentBlockerRepository
{
    Task<WebContentBlockerSettingsData> GetWebContentBlockerSettings();
    Task<WebContentBlockerConfigData> GetWebContentBlockerConfigData();
    Task<List<WebContentBlockerCategory>> GetWebContentBlockerCategories();
    Task<DnsFilterSettingsData> GetDnsFilterSettings();
    Task<List<NetworkAdapterWithIpv6Data>> GetAdaptersWithDisabledIpv6();
    Task SaveWebContentBlockerSettings(WebContentBlockerSettingsData config);
    Task SaveWebContentBlockerData(WebContentBlockerConfigData settings);
    Task SaveWebContentBlockerDeviceName(string deviceName);
    Task SaveWebContentBlockerProtectionState(bool isProtected);
    Task SaveWebContentBlockerState(WebContentBlockerDeviceState state);
    Task SaveWebContentBlockerDeviceProtectionSetting(bool isProtected);
    Task SaveWebContentBlockerCategories(List<WebContentBlockerCategory> categories);
    Task SaveDnsFilterSettings(DnsFilterSettingsData settings);
    Task SaveAdaptersWithDisabledIpv6(List<NetworkAdapterWithIpv6Data> adapters);

    Task CleanDnsFilterSettings();
    Task CleanAllAdaptersWithDisabledIpv6();
    Task CleanWebContentBlockerSettings();
}
