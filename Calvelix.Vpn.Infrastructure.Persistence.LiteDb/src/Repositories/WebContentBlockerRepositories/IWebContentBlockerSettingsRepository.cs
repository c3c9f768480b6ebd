/*
 * Asynchronous contract for the web content blocker settings record, readable and writable as
 * WebContentBlockerSettingsData or as WebContentBlockerConfigData, with single-field updates for
 * state, device name and protection, and a method that clears it.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories.WebContentBlockerRepositories;

public interface IWebContentBlockerSettingsRepository
{
    Task<WebContentBlockerSettingsData?> GetWebContentBlockerSettings();
    Task<WebContentBlockerConfigData?> GetWebContentBlockerConfigData();
    Task UpdateWebContentBlockerSettings(WebContentBlockerSettingsData settings);
    Task UpdateWebContentBlockerSettings(WebContentBlockerConfigData settings);
    Task UpdateState(WebContentBlockerDeviceState state);
    Task UpdateDeviceName(string deviceName);
    Task UpdateDeviceProtection(bool isProtected);
    Task CleanWebContentBlockerSettings();
    void Dispose();
}
