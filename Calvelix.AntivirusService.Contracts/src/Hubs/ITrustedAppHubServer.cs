/*
 * Server calls to list and count trusted apps, add them in batches, and remove them by id.
 */
using Calvelix.AntivirusService.Contracts.Models.Persistence;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Contracts.Hubs
{
    public interface ITrustedAppHubServer
    {
        Task<List<TrustedApp>> GetTrustedApps();
        Task<long> GetTrustedAppCount();
        Task AddTrustedApps(TrustedApp[] trustedApps);
        Task RemoveTrustedApps(int[] trustedAppIds);
        /// <summary>
        /// Single-id form of RemoveTrustedApps.
        /// </summary>
        Task RemoveTrustedApp(int trustedAppId);
    }
}
