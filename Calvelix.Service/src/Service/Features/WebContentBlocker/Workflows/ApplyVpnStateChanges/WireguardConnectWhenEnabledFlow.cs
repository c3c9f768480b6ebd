/*
 * Handles a WireGuard connection that has come up while the blocker is enabled. CreateContext uses
 * the stored listener endpoint as it is, allows its address and names the WireGuard adapter for
 * updating. Build then updates that adapter and reconfigures leak protection, with no
 * listener-start step.
 */
#nullable enable
using System.Net;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;
using Calvelix.Service.Features.WebContentBlocker.Factories;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.ApplyVpnStateChanges
{
    public class WireguardConnectWhenEnabledFlow
        : ApplyVpnStateChangesFlowBase, IApplyVpnStateChangesWorkflow
    {
        private readonly IWebContentBlockerWorkflowStepFactory _workflowStepFactory;

        public WireguardConnectWhenEnabledFlow(
            IWebContentBlockerWorkflowStepFactory workflowStepFactory,
            IWebContentBlockerRepository webContentBlockerRepository)
            : base(webContentBlockerRepository)
        {
            _workflowStepFactory = workflowStepFactory;
        }

        public bool HasConditionsForWorkflow(VpnState vpnState, VpnProtocol? protocol, WebContentBlockerSettings settings)
        {
            // Comparing the nullable protocol with == gives false for null, so no separate
            // HasValue check is needed.
            return vpnState == VpnState.Connected && protocol == VpnProtocol.WireGuard && settings.IsEnabled;
        }

        public async Task<ApplyVpnStateChangesContext> CreateContext(WebContentBlockerSettings settings)
        {
            // Unlike the OpenVPN flows, no live address is read: the stored endpoint is used
            // without change.
            var dnsFilterSettings = await GetDnsFilterSettings();
            var updateNetworkAdapterTypes = new List<NetworkAdapterTypes> { NetworkAdapterTypes.CalvelixWireguardAdapter };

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
            // The adapter update comes before leak-protection reconfiguration, matching the order
            // in the OpenVPN connect flow.
            return new ReversibleWorkflowBuilder<ApplyVpnStateChangesContext>()
                .AddStep(_workflowStepFactory.CreateUpdateNetworkAdapterStep())
                .AddStep(_workflowStepFactory.CreateReconfigureLeakProtectionStep())
                .Build();
        }
    }
}
