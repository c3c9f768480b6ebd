/*
 * Declares how API code gets an available domain (fresh, cached or default) and maps constrained
 * URLs and proxy URLs back to unconstrained form.
 */
using Calvelix.API.Models;

namespace Calvelix.API.Providers;

public interface IConstrainedUrlProvider
{
    Task<AvailableDomain> GetAvailableDomain(string? unavailableDomain = null);
    Task<AvailableDomain> GetCachedAvailableDomain();
    AvailableDomain GetDefaultDomain();
    string UnconstrainUrl(string url, string availableUrl);
    string UnconstrainProxyUrl(string availableUrl);
}
