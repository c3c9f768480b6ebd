using Calvelix.Domain.VPN;
using System.Threading.Tasks;

namespace Calvelix.Domain.Resiliency
{
    public class ConstrainedUrl
    {
        public const string OriginalDomain = "calvelix.com";

        private readonly AppState appState;
        private readonly IComputerVpnStatusProvider computerVpnStatusService;
        private readonly IRestrictedDomainService restrictedDomainService;

        public ConstrainedUrl(
            AppState appState,
            IComputerVpnStatusProvider computerVpnStatusProvider,
            IRestrictedDomainService restrictedDomainService)
        {
            this.appState = appState;
            this.computerVpnStatusService = computerVpnStatusProvider;
            this.restrictedDomainService = restrictedDomainService;
        }

        public async Task<AvailableDomain> GetAvailableDomain()
        {
            // The alternative domain is looked up only when restricted or told to use it, and the
            // machine is not already connected through Calvelix. Otherwise the default domain is
            // used.
            if (appState.IsRestricted || appState.UseNoodleDomain)
            {
                var isConnectedWithCalvelix = await computerVpnStatusService.IsConnectedWithCalvelix();
                if (!isConnectedWithCalvelix)
                {
                    return await restrictedDomainService.GetAvailableDomain();
                }
            }

            return restrictedDomainService.GetDefaultDomain(false);
        }

        public string UnconstrainUrl(string url, string availableUrl)
        {
            // Case-sensitive and replaces every occurrence, including inside subdomains, e.g.
            // "api.calvelix.com" becomes "api." plus availableUrl.
            return url.Replace("calvelix.com", availableUrl);
        }

        public string UnconstrainProxyUrl(string availableUrl)
        {
            return availableUrl;
        }
    }
}
