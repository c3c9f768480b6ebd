using System.Threading.Tasks;
using Calvelix.Domain.Deciphering;
using Calvelix.Domain.VPN;

namespace Calvelix.Domain.Resiliency
{
    public class ConstrainedUrl
    {
        private readonly AppState appState;
        private readonly IComputerVpnStatusProvider computerVpnStatusProvider;
        private readonly IDecipherManager decipherManager;

        public const string OriginalDomain = "calvelix.com";

        public ConstrainedUrl(AppState appState, IComputerVpnStatusProvider computerVpnStatusProvider,
            IDecipherManager decipherManager)
        {
            this.appState = appState;
            this.computerVpnStatusProvider = computerVpnStatusProvider;
            this.decipherManager = decipherManager;
        }

        public async Task<string> UnconstrainUrl(string url)
        {
            // Rewrites only when restricted or the noodle domain is set and there is no Calvelix
            // VPN connection; otherwise the url comes back unchanged.
            if (appState.IsRestricted || appState.UseNoodleDomain)
            {
                var isConnectedWithCalvelix = await computerVpnStatusProvider.IsConnectedWithCalvelix();
                if (!isConnectedWithCalvelix)
                {
                    var newBaseAddress = url;
                    var decipheredBaseAddress = await decipherManager.DecipherBaseAddress();
                    // Replaces every occurrence and keeps any prefix, e.g. api.calvelix.com keeps
                    // "api.".
                    return newBaseAddress.Replace("calvelix.com", decipheredBaseAddress);
                }
            }

            return url;
        }
    }
}
