/*
 * Disables the web content blocker when it is on now, off in the update and the VPN state is
 * Interrupted; the protocol is not checked. CreateContext hands the disable base class a one-item
 * adapter list. Build then gives an ordered four-step workflow that is meant to run on that
 * context.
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
/// Apply settings validation, if vpn is disabled and web cont blocker service is enabled.
/// </summary>
public class DisableWhenVpnDisabledFlow : ApplySettingsDisableFlowBase, IApplySettingsWorkflow
{
    /// <summary>
    /// Supplies every step that Build adds; the flow keeps no other state of its own.
    /// </summary>
    private readonly IWebContentBlockerWorkflowStepFactory _workflowStepFactory;

    public DisableWhenVpnDisabledFlow(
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
        => current.IsEnabled && !updated.IsEnabled && vpnState is VpnState.Interrupted;

    /// <summary>
    /// Delegates to the base class overload with only the default gateway adapter type, so no VPN
    /// adapter type is in the list.
    /// </summary>
    public async Task<ApplySettingsContext> CreateContext(WebContentBlockerSettings settings)
        => await CreateContext(settings, new() { NetworkAdapterTypes.DefaultGatewayAdapter });

    /// <summary>
    /// The adapter is restored and the local DNS proxy stopped before the settings are saved and
    /// sent to the API, so stored and reported settings come after the network change.
    /// </summary>
    public ReversibleWorkflow<ApplySettingsContext> Build()
        => new ReversibleWorkflowBuilder<ApplySettingsContext>()
            .AddStep(_workflowStepFactory.CreateRestoreNetworkAdapterStep())
            .AddStep(_workflowStepFactory.CreateStopLocalDnsProxyStep())
            .AddStep(_workflowStepFactory.CreateSaveWebContentBlockerSettingsToDbStep())
            .AddStep(_workflowStepFactory.CreateSendSettingsToApiStep())
            .Build();
}
