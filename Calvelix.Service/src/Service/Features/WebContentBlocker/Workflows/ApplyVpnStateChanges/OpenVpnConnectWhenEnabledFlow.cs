/*
 * Handles an OpenVPN connection that has come up while the blocker is enabled.
 * HasConditionsForWorkflow picks this flow for the Connected state, an OpenVPN TCP or UDP protocol
 * and enabled settings. CreateContext loads the stored DNS filter settings but replaces the
 * listener's IP with the OpenVPN adapter's current address, keeps the stored port, and puts that
 * address alone in the allowlist. Build then runs three steps in order: start the local DNS
 * listener, update the OpenVPN adapter, and reconfigure leak protection.
 */
#nullable enable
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
    public class OpenVpnConnectWhenEnabledFlow
        : ApplyVpnStateChangesFlowBase, IApplyVpnStateChangesWorkflow
    {
        private readonly IWebContentBlockerWorkflowStepFactory _workflowStepFactory;
        private readonly INetworkAdapterService _networkAdapterService;

        public OpenVpnConnectWhenEnabledFlow(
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
            var hasValidVpnState = vpnState == VpnState.Connected;
            // HasValue is tested before the `or` pattern on Value, so a null protocol yields false
            // without reading Value.
            var isOpenVpnProtocol = protocol.HasValue && protocol.Value is VpnProtocol.OpenVpnTcp or VpnProtocol.OpenVpnUdp;

            return hasValidVpnState && isOpenVpnProtocol && settings.IsEnabled;
        }

        public async Task<ApplyVpnStateChangesContext> CreateContext(WebContentBlockerSettings settings)
        {
            // The context's endpoint is built from the live adapter address, not from the stored
            // address, so the stored settings do not have to match the adapter.
            var dnsFilterSettings = await GetDnsFilterSettingsBasedOnOpenVpnAdapterIpAddress();
            var updateNetworkAdapterTypes = new List<NetworkAdapterTypes> { NetworkAdapterTypes.CalvelixOpenVpnAdapter };

            return new ApplyVpnStateChangesContext
            {
                Allowlist = new[] { dnsFilterSettings.ListenerEndpointIpv4.IpAddress },
                AllowlistToRollback = Array.Empty<IPAddress>(),
                Settings = settings,
                TypesToUpdate = updateNetworkAdapterTypes,
                ListenerEndpointIpv4 = dnsFilterSettings.ListenerEndpointIpv4
            };
        }

        public ReversibleWorkflow<ApplyVpnStateChangesContext> Build()
        {
            // Steps run in the order added, so the listener start comes before the adapter update
            // and the leak-protection reconfiguration.
            return new ReversibleWorkflowBuilder<ApplyVpnStateChangesContext>()
                .AddStep(_workflowStepFactory.CreateStartLocalDnsListenerStep())
                .AddStep(_workflowStepFactory.CreateUpdateNetworkAdapterStep())
                .AddStep(_workflowStepFactory.CreateReconfigureLeakProtectionStep())
                .Build();
        }

        /// <summary>
        /// Throws InvalidOperationException when the service returns no IP address for the OpenVPN
        /// adapter, before the repository is read.
        /// </summary>
        private async Task<DnsFilterSettings> GetDnsFilterSettingsBasedOnOpenVpnAdapterIpAddress()
        {
            const NetworkAdapterTypes vpnNetworkAdapterType = NetworkAdapterTypes.CalvelixOpenVpnAdapter;
            var vpnAdapterIpAddress = _networkAdapterService.GetNetworkAdapterIpAddress(vpnNetworkAdapterType)
                ?? throw new InvalidOperationException("Can't get a DNS listener based on OpenVPN adapter.");

            var dnsFilterSettings = await GetDnsFilterSettings();
            // `with` yields a copy, so the loaded settings object keeps its original endpoint.
            // Example: a stored address A with port P and an adapter address B give an endpoint of
            // B with port P.
            var updatedEndpoint = dnsFilterSettings.ListenerEndpointIpv4 with
            {
                IpAddress = vpnAdapterIpAddress
            };

            // A second `with` copy puts the rewritten endpoint into the settings and leaves every
            // other field as loaded.
            return dnsFilterSettings with
            {
                ListenerEndpointIpv4 = updatedEndpoint
            };
        }
    }
}
