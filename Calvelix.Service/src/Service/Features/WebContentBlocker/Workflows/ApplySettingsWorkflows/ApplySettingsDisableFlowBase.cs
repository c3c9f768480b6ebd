/*
 * Builds the starting context for settings workflows that turn the web content blocker off. It
 * reads the stored DNS filter settings through the repository and maps them to the
 * DnsFilterSettings model. The saved IPv4 listener endpoint then goes into an
 * ApplySettingsContext, together with the caller's settings and adapter types and two empty
 * allowlists. Derived flows choose which adapter types the context names for restoring.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows
{
    public abstract class ApplySettingsDisableFlowBase
    {
        private readonly IWebContentBlockerRepository _webContentBlockerRepository;

        protected ApplySettingsDisableFlowBase(
            IWebContentBlockerRepository webContentBlockerRepository)
        {
            _webContentBlockerRepository = webContentBlockerRepository;
        }

        /// <summary>
        /// The repository read is awaited before the context is built, so the listener endpoint in
        /// the context always comes from what is stored. If nothing is stored, the
        /// InvalidOperationException from GetDnsFilterSettings propagates and no context is
        /// returned.
        /// </summary>
        protected async Task<ApplySettingsContext> CreateContext(WebContentBlockerSettings settings, List<NetworkAdapterTypes> networkAdapterTypesToRestore)
        {
            var dnsFilterSettings = await GetDnsFilterSettings();
            var savedDnsListenerEndpoints = dnsFilterSettings.ListenerEndpointIpv4;

            return new ApplySettingsContext
            {
                Settings = settings,
                TypesToUpdate = networkAdapterTypesToRestore,
                ListenerEndpointIpv4 = savedDnsListenerEndpoints,
                Allowlist = Array.Empty<IPAddress>(),
                AllowlistToRollback = Array.Empty<IPAddress>()
            };
        }

        private async Task<DnsFilterSettings> GetDnsFilterSettings()
        {
            // A null repository result throws instead of flowing on, so MapToModel is never called
            // on null and callers never get a null model.
            var dnsFilterSettingsData = await _webContentBlockerRepository.GetDnsFilterSettings()
                ?? throw new InvalidOperationException("Can't create a context without DNS filter settings.");
            return dnsFilterSettingsData.MapToModel();
        }
    }
}
