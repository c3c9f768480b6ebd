/*
 * Selects and builds the workflow that turns the blocker off while a VPN connection over OpenVPN
 * TCP or UDP is up. HasConditionsForWorkflow accepts only an enabled-to-disabled settings change
 * in the Connected state with an OpenVPN protocol. CreateContext then uses the base class to load
 * the stored listener endpoint, naming the default gateway adapter and the OpenVPN adapter as the
 * ones to restore. Build returns the reversible chain of steps that the context is run through.
 */
using Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;
using Calvelix.Service.Features.WebContentBlocker.Factories;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows
{
    /// <summary>
    /// Turns the blocker off while the VPN is connected over an OpenVPN protocol.
    /// </summary>
    public class DisableWhenOpenVpnEnabledFlow
        : ApplySettingsDisableFlowBase, IApplySettingsWorkflow
    {
        private readonly IWebContentBlockerWorkflowStepFactory _workflowStepFactory;

        public DisableWhenOpenVpnEnabledFlow(
            IWebContentBlockerRepository webContentBlockerRepository,
            IWebContentBlockerWorkflowStepFactory workflowStepFactory)
            : base(webContentBlockerRepository)
        {
            _workflowStepFactory = workflowStepFactory;
        }

        public bool HasConditionsForWorkflow(WebContentBlockerSettings current, WebContentBlockerSettings updated, VpnState vpnState, VpnProtocol? protocol)
        {
            // All three checks must hold before the protocol is looked at. For example, disabling
            // while Disconnected returns false at once.
            var canContinue = current.IsEnabled && !updated.IsEnabled && vpnState == VpnState.Connected;
            if (canContinue)
            {
                // The `is A or B` pattern applies to protocol.Value, and HasValue is checked
                // first, so a null protocol gives false. Example: enabled true to false,
                // Connected, WireGuard also gives false.
                return protocol.HasValue && protocol.Value is VpnProtocol.OpenVpnTcp or VpnProtocol.OpenVpnUdp;
            }

            // This is reached only when canContinue is false, so it always returns false here.
            return canContinue;
        }

        public async Task<ApplySettingsContext> CreateContext(WebContentBlockerSettings settings)
        {
            // Both the default gateway adapter and the OpenVPN adapter are listed, so the restore
            // step receives the two adapter types in this order.
            return await CreateContext(settings,
                new List<NetworkAdapterTypes> { NetworkAdapterTypes.DefaultGatewayAdapter, NetworkAdapterTypes.CalvelixOpenVpnAdapter });
        }

        public ReversibleWorkflow<ApplySettingsContext> Build()
        {
            // Steps are added in sequence: the adapters are restored before the local DNS proxy
            // stops, and the settings are saved to the database and sent to the API only after the
            // network steps.
            return new ReversibleWorkflowBuilder<ApplySettingsContext>()
                .AddStep(_workflowStepFactory.CreateRestoreNetworkAdapterStep())
                .AddStep(_workflowStepFactory.CreateStopLocalDnsProxyStep())
                .AddStep(_workflowStepFactory.CreateReconfigureLeakProtectionStep())
                .AddStep(_workflowStepFactory.CreateSaveWebContentBlockerSettingsToDbStep())
                .AddStep(_workflowStepFactory.CreateSendSettingsToApiStep())
                .Build();
        }
    }
}
