/*
 * Enables the web content blocker when it is off now, on in the update, and an OpenVPN tunnel is
 * Connected. The `or` combines patterns inside `is`, so the protocol must be OpenVpnTcp or
 * OpenVpnUdp, and null fails. CreateContext reads the OpenVPN adapter IP, builds a port 53
 * listener endpoint from it and makes that IP the only allowlist entry. Build starts the listener
 * before it updates the adapter type named in the context.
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
/// Apply settings validation, if vpn is in a connected state and it has an OpenVpn protocol
/// and web content blocker service is disabled.
/// </summary>
public class EnableWhenOpenVpnEnabledFlow : IApplySettingsWorkflow
{
    private readonly IWebContentBlockerWorkflowStepFactory _workflowStepFactory;
    private readonly INetworkAdapterService _networkAdapterService;

    public EnableWhenOpenVpnEnabledFlow(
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
        => !current.IsEnabled && updated.IsEnabled
            && vpnState is VpnState.Connected && protocol is VpnProtocol.OpenVpnTcp or VpnProtocol.OpenVpnUdp;

    public Task<ApplySettingsContext> CreateContext(WebContentBlockerSettings settings)
    {
        // Throws InvalidOperationException when the adapter has no IP, so no context is produced.
        var listenerIpEndpoint = GetDnsListenerIpEndpointBasedOnOpenVpnAdapter();

        var context = new ApplySettingsContext
        {
            Settings = settings,
            TypesToUpdate = new() { NetworkAdapterTypes.OpenVpn },
            ListenerEndpointIpv4 = listenerIpEndpoint,
            Allowlist = new[] { listenerIpEndpoint.IpAddress },
            AllowlistToRollback = Array.Empty<IPAddress>(),
        };

        // Nothing here awaits, so the context is wrapped in a completed task.
        return Task.FromResult(context);
    }

    /// <summary>
    /// The listener starts before the adapter update. Leak protection is reconfigured after both
    /// and ahead of saving and sending the settings.
    /// </summary>
    public ReversibleWorkflow<ApplySettingsContext> Build()
        => new ReversibleWorkflowBuilder<ApplySettingsContext>()
            .AddStep(_workflowStepFactory.CreateStartLocalDnsListenerStep())
            .AddStep(_workflowStepFactory.CreateUpdateNetworkAdapterStep())
            .AddStep(_workflowStepFactory.CreateReconfigureLeakProtectionStep())
            .AddStep(_workflowStepFactory.CreateSaveWebContentBlockerSettingsToDbStep())
            .AddStep(_workflowStepFactory.CreateSendSettingsToApiStep())
            .Build();

    /// <summary>
    /// Looks up the CalvelixOpenVpnAdapter type, not the OpenVpn type that the context lists for
    /// updating. The port is fixed at 53, the standard DNS port.
    /// </summary>
    private IpEndpoint GetDnsListenerIpEndpointBasedOnOpenVpnAdapter()
    {
        var ip = _networkAdapterService.GetNetworkAdapterIpAddress(NetworkAdapterTypes.CalvelixOpenVpnAdapter)
            ?? throw new InvalidOperationException("Can't get a DNS listener based on OpenVPN adapter.");

        var listenerEndpointIpv4 = new IpEndpoint
        {
            IpAddress = ip,
            Port = 53,
        };
        return listenerEndpointIpv4;
    }
}
