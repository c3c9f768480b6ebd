/*
 * Contract to list and count trusted apps, add them in batches and remove them by int ids.
 */
using Calvelix.AntivirusService.Contracts.TrustedApps.Models;

namespace Calvelix.AntivirusService.Contracts.TrustedApps.Hubs;

public interface ITrustedAppHubServer {
    Task<List<TrustedApp>> GetTrustedApps();
    Task<long> GetTrustedAppCount();
    Task AddTrustedApps(TrustedApp[] trustedApps);
    Task RemoveTrustedApps(int[] trustedAppIds);
}
