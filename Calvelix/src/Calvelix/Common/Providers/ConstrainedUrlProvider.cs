/*
 * Adapts the resiliency layer's constrained URL service to the API provider interface. Domain
 * lookups are delegated, and Map converts their results from the resiliency AvailableDomain type
 * to the API type. The two URL methods return the underlying strings unchanged.
 */
using Calvelix.API.Providers;
using Calvelix.API.Models;
using Calvelix.Domain.Resiliency;
using AvailableDomain = Calvelix.API.Models.AvailableDomain;
using ConstrainedAvailableDomain = Calvelix.Domain.Resiliency.AvailableDomain;

namespace Calvelix.Common.Providers
{
    public class ConstrainedUrlProvider : IConstrainedUrlProvider
    {
        private readonly IConstrainedUrl _constrainedUrl;

        public ConstrainedUrlProvider(IConstrainedUrl constrainedUrl)
        {
            _constrainedUrl = constrainedUrl;
        }

        /// <summary>
        /// A null unavailableDomain is passed through as it is.
        /// </summary>
        public async Task<AvailableDomain> GetAvailableDomain(string unavailableDomain = null)
        {
            return Map(await _constrainedUrl.GetAvailableDomain(unavailableDomain));
        }

        public async Task<AvailableDomain> GetCachedAvailableDomain()
        {
            return Map(await _constrainedUrl.GetCachedAvailableDomain());
        }

        public AvailableDomain GetDefaultDomain()
        {
            return Map(_constrainedUrl.GetDefaultDomain());
        }

        public string UnconstrainProxyUrl(string availableUrl) => _constrainedUrl.UnconstrainProxyUrl(availableUrl);

        public string UnconstrainUrl(string url, string availableUrl) => _constrainedUrl.UnconstrainUrl(url, availableUrl);

        private static AvailableDomain Map(ConstrainedAvailableDomain a)
        {
            // Copies the URL, proxy flag and host name into a new API model.
            return new AvailableDomain(a.Url, a.IsProxy, a.HostName);
        }
    }
}
