/*
 * Disables the web content blocker while a WireGuard VPN is Connected. The blocker must be on now
 * and off in the update, the state must be Connected and the protocol must be WireGuard; a null
 * protocol never matches. CreateContext gives the base class two adapter types. Build puts a leak
 * protection step between stopping the DNS proxy and saving the settings.
 */
using System.Threading.Tasks;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;
using Calvelix.Service.Features.WebContentBlocker.Factories;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows;

/// <summary>
/// Apply settings validation, if vpn is disabled and wireguard is enabled
/// and web content blocker service is disabled.
/// </summary>
public class DisableWhenWireguardEnabledFlow : ApplySettingsDisableFlowBase, IApplySettingsWorkflow
{
    /// <summary>
    /// Supplies every step that Build adds.
    /// </summary>
    private readonly IWebContentBlockerWorkflowStepFactory _workflowStepFactory;

    public DisableWhenWireguardEnabledFlow(
        IWebContentBlockerRepository webContentBlockerRepository,
        IWebContentBlockerWorkflowStepFactory workflowStepFactory)
        : base(webContentBlockerRepository)
    {
        _workflowStepFactory = workflowStepFactory;
    }

    /// <inheritdoc/>
    public bool HasConditionsForWorkflow(
        WebContentBlockerSettings current,
        WebContentBlockerSettings updated,
        VpnState vpnState,
        VpnProtocol? protocol)
        => current.IsEnabled && !updated.IsEnabled && vpnState is VpnState.Connected && protocol is VpnProtocol.WireGuard;

    /// <summary>
    /// Both the default gateway adapter and the WireGuard adapter are listed. The VPN-interrupted
    /// disable flow lists only the first of these.
    /// </summary>
    public async Task<ApplySettingsContext> CreateContext(WebContentBlockerSettings settings)
        => await CreateContext(settings, new() { NetworkAdapterTypes.DefaultGatewayAdapter, NetworkAdapterTypes.CalvelixWireguardAdapter });

    /// <summary>
    /// This is the VPN-interrupted disable sequence with one extra step. Leak protection is
    /// reconfigured after the DNS proxy stops and before the settings are saved and sent.
    /// </summary>
    public ReversibleWorkflow<ApplySettingsContext> Build()
        => new ReversibleWorkflowBuilder<ApplySettingsContext>()
            .AddStep(_workflowStepFactory.CreateRestoreNetworkAdapterStep())
            .AddStep(_workflowStepFactory.CreateStopLocalDnsProxyStep())
            .AddStep(_workflowStepFactory.CreateReconfigureLeakProtectionStep())
            .AddStep(_workflowStepFactory.CreateSaveWebContentBlockerSettingsToDbStep())
            .AddStep(_workflowStepFactory.CreateSendSettingsToApiStep())
            .Build();
}
