/*
 * Gives the VPN-state workflows one shared way to load the stored DNS filter settings from the
 * repository and map them to the DnsFilterSettings model.
 */
using System.Threading.Tasks;
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.ApplyVpnStateChanges
{
    public abstract class ApplyVpnStateChangesFlowBase
    {
        private readonly IWebContentBlockerRepository _webContentBlockerRepository;

        protected ApplyVpnStateChangesFlowBase(
            IWebContentBlockerRepository webContentBlockerRepository)
        {
            _webContentBlockerRepository = webContentBlockerRepository;
        }

        protected async Task<DnsFilterSettings> GetDnsFilterSettings()
        {
            // Throws InvalidOperationException when the repository returns null, so a derived
            // flow's CreateContext fails rather than building a context with no listener endpoint.
            var dnsFilterSettingsData = await _webContentBlockerRepository.GetDnsFilterSettings()
                ?? throw new InvalidOperationException("Can't create a context without DNS filter settings.");
            return dnsFilterSettingsData.MapToModel();
        }
    }
}
