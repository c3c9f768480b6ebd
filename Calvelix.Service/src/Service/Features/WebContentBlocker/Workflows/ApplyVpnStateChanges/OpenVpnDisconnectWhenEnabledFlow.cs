/*
 * Handles an OpenVPN connection being torn down while the blocker is enabled.
 * HasConditionsForWorkflow picks this flow for the Disconnecting state, an OpenVPN TCP or UDP
 * protocol and enabled settings. CreateContext replaces the stored listener endpoint with the
 * address and port that the network adapter service reports for the DNS listener, leaves the
 * allowlist empty and names the OpenVPN adapter. Build runs only the listener-start and
 * leak-protection steps, without an adapter-update step.
 */
using System.Net;
using Calvelix.Infrastructure.Networking.NetworkAdapters;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.WebContentBlocker.Factories;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.ApplyVpnStateChanges
{
    public class OpenVpnDisconnectWhenEnabledFlow
        : ApplyVpnStateChangesFlowBase, IApplyVpnStateChangesWorkflow
    {
        private readonly IWebContentBlockerWorkflowStepFactory _workflowStepFactory;
        private readonly INetworkAdapterService _networkAdapterService;

        public OpenVpnDisconnectWhenEnabledFlow(
            IWebContentBlockerWorkflowStepFactory workflowStepFactory,
            INetworkAdapterService networkAdapterService,
            IWebContentBlockerRepository webContentBlockerRepository)
            : base(webContentBlockerRepository)
        {
            _workflowStepFactory = workflowStepFactory;
            _networkAdapterService = networkAdapterService;
        }

        public bool HasConditionsForWorkflow(VpnState vpnState, VpnProtocol? protocol, WebContentBlockerSettings settings)
        {
            // The match is on Disconnecting, not on a finished disconnect, so this flow runs while
            // the teardown is under way.
            var hasValidVpnState = vpnState == VpnState.Disconnecting;
            var isOpenVpnProtocol = protocol.HasValue && protocol.Value is VpnProtocol.OpenVpnTcp or VpnProtocol.OpenVpnUdp;

            return hasValidVpnState && isOpenVpnProtocol && settings.IsEnabled;
        }

        public async Task<ApplyVpnStateChangesContext> CreateContext(WebContentBlockerSettings settings)
        {
            // Throws if the network adapter service reports no listener endpoint, so no context is
            // built in that case.
            var dnsFilterSettings = await GetDnsFilterSettingsUsingLocalDnsListenerIpAddress();
            var updateNetworkAdapterTypes = new List<NetworkAdapterTypes> { NetworkAdapterTypes.CalvelixOpenVpnAdapter };

            return new ApplyVpnStateChangesContext
            {
                Allowlist = Array.Empty<IPAddress>(),
                AllowlistToRollback = Array.Empty<IPAddress>(),
                Settings = settings,
                TypesToUpdate = updateNetworkAdapterTypes,
                ListenerEndpointIpv4 = dnsFilterSettings.ListenerEndpointIpv4
            };
        }

        public ReversibleWorkflow<ApplyVpnStateChangesContext> Build()
        {
            // The listener start comes before the leak-protection reconfiguration, the same order
            // the connect flow uses without its adapter step.
            return new ReversibleWorkflowBuilder<ApplyVpnStateChangesContext>()
                .AddStep(_workflowStepFactory.CreateStartLocalDnsListenerStep())
                .AddStep(_workflowStepFactory.CreateReconfigureLeakProtectionStep())
                .Build();
        }

        private async Task<DnsFilterSettings> GetDnsFilterSettingsUsingLocalDnsListenerIpAddress()
        {
            // The service's endpoint is checked before the repository read, so a null endpoint
            // throws without touching storage.
            var dnsListenerIpEndpoint = _networkAdapterService.GetDnsListenerIpEndpoint()
                ?? throw new InvalidOperationException("Can't create a context without DNS listener IP endpoint.");
            var dnsFilterSettings = await GetDnsFilterSettings();

            // A new IpEndpoint takes both the address and the port from the service, so no part of
            // the stored endpoint survives. The connect flow keeps the stored port.
            return dnsFilterSettings with
            {
                ListenerEndpointIpv4 = new IpEndpoint
                {
                    IpAddress = dnsListenerIpEndpoint.IpAddress,
                    Port = dnsListenerIpEndpoint.Port
                }
            };
        }
    }
}
