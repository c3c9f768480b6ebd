/*
 * Mirrors the cached and default lookups of IAvailableDomainProvider and adds GetAvailableDomain
 * with the same optional argument. It also adds two string rewrites of URLs.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain.Resiliency
{
    public interface IConstrainedUrl
    {
        Task<AvailableDomain> GetAvailableDomain(string unavailableDomain = null);

        Task<AvailableDomain> GetCachedAvailableDomain();

        AvailableDomain GetDefaultDomain();

        string UnconstrainUrl(string url, string availableDomain);

        string UnconstrainProxyUrl(string availableUrl);
    }
}
