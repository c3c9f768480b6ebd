/*
 * Declares asynchronous access to a trusted-app list. Callers can read all entries or only their
 * count, add one or many TrustedApp records, and remove one or many by integer id.
 */
using Calvelix.AntivirusService.Contracts.Models.Persistence;

namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public interface ITrustedAppClient
    {
        Task<List<TrustedApp>> GetTrustedApps();
        Task<long> GetTrustedAppCount();
        Task AddTrustedApps( TrustedApp[] trustedApps);
        Task AddTrustedApp(TrustedApp trustedApp);
        Task RemoveTrustedApps( int[] trustedAppIds);
        Task RemoveTrustedApp(int trustedAppId);
    }
}
