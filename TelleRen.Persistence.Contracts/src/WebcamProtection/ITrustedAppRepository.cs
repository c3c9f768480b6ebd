/*
 * Async contract over trusted apps: add a batch, look one up by path, count them as a long, and
 * remove them by int ids, which returns a TrustedApp list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelleRen.Persistence.Contracts.WebcamProtection;

public interface ITrustedAppRepository
{
    Task<List<TrustedApp>> GetTrustedApps();
    Task<long> GetTrustedAppCount();
    Task<TrustedApp> GetTrustedAppByPath( string path );
    Task AddTrustedApps( TrustedApp[] trustedApps );
    Task<List<TrustedApp>> RemoveTrustedApps( IEnumerable<int> trustedAppIds );
}
