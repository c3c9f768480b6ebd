/*
 * Asynchronous contract for reading, updating and clearing a single DNS filter settings record,
 * with Dispose declared directly rather than through IDisposable.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories.WebContentBlockerRepositories;

public interface IDnsFilterSettingsRepository
{
    Task<DnsFilterSettingsData?> GetDnsFilterSettings();
    Task UpdateDnsFilterSettings(DnsFilterSettingsData settings);
    Task CleanDnsFilterSettings();
    void Dispose();
}
