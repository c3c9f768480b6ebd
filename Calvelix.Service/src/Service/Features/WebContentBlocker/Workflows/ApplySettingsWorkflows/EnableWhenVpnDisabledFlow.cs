/*
 * Enables the web content blocker when it is off now, on in the update and the VPN state is
 * Interrupted; the protocol is ignored. CreateContext takes the DNS listener endpoint from the
 * network adapter service and targets only the physical adapter type. The listener IP is the
 * single allowlist entry. Build starts the listener, updates the adapter, then saves the settings
 * and sends them to the API, without a leak protection step.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Calvelix.Infrastructure.Networking.NetworkAdapters;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.WebContentBlocker.Factories;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Workflow;
using Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows;

/// <summary>
/// Apply settings validation, if vpn is disabled and web cont blocker service is disabled.
/// </summary>
public class EnableWhenVpnDisabledFlow : IApplySettingsWorkflow
{
    /// <summary>
    /// Supplies every step that Build adds.
    /// </summary>
    private readonly IWebContentBlockerWorkflowStepFactory _workflowStepFactory;
    /// <summary>
    /// Supplies the listener endpoint that CreateContext uses.
    /// </summary>
    private readonly INetworkAdapterService _networkAdapterService;

    public EnableWhenVpnDisabledFlow(
        INetworkAdapterService networkAdapterService,
        IWebContentBlockerWorkflowStepFactory workflowStepFactory)
    {
        _networkAdapterService = networkAdapterService;
        _workflowStepFactory = workflowStepFactory;
    }

    /// <inheritdoc/>
    public bool HasConditionsForWorkflow(
        WebContentBlockerSettings current,
        WebContentBlockerSettings updated,
        VpnState vpnState,
        VpnProtocol? protocol)
        => !current.IsEnabled && updated.IsEnabled && vpnState is VpnState.Interrupted;

    /// <summary>
    /// When the service returns null, this throws InvalidOperationException before any context
    /// exists.
    /// </summary>
    public Task<ApplySettingsContext> CreateContext(WebContentBlockerSettings settings)
    {
        // Active ipv4 address of the DNS listener
        var listenerIpEndpoint = _networkAdapterService.GetDnsListenerIpEndpoint()
            ?? throw new InvalidOperationException(
                "Can't create a context without DNS listener IP endpoint.");

        var context = new ApplySettingsContext
        {
            Settings = settings,
            TypesToUpdate = new() { NetworkAdapterTypes.Physical },
            ListenerEndpointIpv4 = listenerIpEndpoint,
            Allowlist = new[] { listenerIpEndpoint.IpAddress },
            AllowlistToRollback = Array.Empty<IPAddress>(),
        };

        // The endpoint lookup is not awaited, so the context is returned as a completed task.
        return Task.FromResult(context);
    }

    /// <summary>
    /// The listener starts first, so that it is running when the physical adapter is updated;
    /// persistence and the API call come last.
    /// </summary>
    public ReversibleWorkflow<ApplySettingsContext> Build()
        => new ReversibleWorkflowBuilder<ApplySettingsContext>()
            .AddStep(_workflowStepFactory.CreateStartLocalDnsListenerStep())
            .AddStep(_workflowStepFactory.CreateUpdateNetworkAdapterStep())
            .AddStep(_workflowStepFactory.CreateSaveWebContentBlockerSettingsToDbStep())
            .AddStep(_workflowStepFactory.CreateSendSettingsToApiStep())
            .Build();
}
