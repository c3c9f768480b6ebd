/*
 * Persists trusted apps: list or count them, find one by path, add one or many, and remove them by
 * id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Calvelix.AntivirusService.Contracts.Models.Persistence;

namespace TelleRen.Persistence.Repositories
{
    public interface ITrustedAppRepository
    {
        Task<List<TrustedApp>> GetTrustedApps();

        Task<long> GetTrustedAppCount();

        Task<TrustedApp> GetTrustedAppByPath(string path);

        Task AddTrustedApps(TrustedApp[] trustedApps);

        Task AddTrustedApp(TrustedApp trustedApps);

        /// <summary>
        /// Returns the apps that were removed.
        /// </summary>
        Task<List<TrustedApp>> RemoveTrustedApps(IEnumerable<int> trustedAppIds);

        Task<TrustedApp> RemoveTrustedApp(int trustedAppId);
    }
}
