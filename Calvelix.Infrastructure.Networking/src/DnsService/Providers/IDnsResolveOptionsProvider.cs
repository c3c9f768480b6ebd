/*
 * Supplies DnsResolveOptions asynchronously, with a separate call that clears its options cache.
 */
using System.Threading.Tasks;
using Calvelix.Infrastructure.Networking.DnsService.Options;

namespace Calvelix.Infrastructure.Networking.DnsService.Providers;

public interface IDnsResolveOptionsProvider
{
    Task<DnsResolveOptions> GetOptions();

    void ClearOptionsCache();
}
