/*
 * Enables the web content blocker when it is off now, on in the update and a WireGuard VPN is
 * Connected; a null protocol never matches. CreateContext takes the listener endpoint from the
 * network adapter service. It names only the Wireguard adapter type to update and allowlists just
 * the listener IP. Build matches the OpenVPN enable sequence: start the listener, update the
 * adapter, reconfigure leak protection, then save and send the settings.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Calvelix.Infrastructure.Networking.NetworkAdapters;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;
using Calvelix.Service.Features.WebContentBlocker.Factories;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Workflow;
using Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows;

/// <summary>
/// Apply settings validation, if vpn is disabled and wireguard is enabled
/// and web content blocker service is disabled.
/// </summary>
public class EnableWhenWireguardEnabledFlow : IApplySettingsWorkflow
{
    /// <summary>
    /// Provides the DNS listener endpoint; without one, CreateContext cannot build a context.
    /// </summary>
    private readonly INetworkAdapterService _networkAdapterService;
    private readonly IWebContentBlockerWorkflowStepFactory _workflowStepFactory;

    public EnableWhenWireguardEnabledFlow(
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
            && vpnState is VpnState.Connected && protocol is VpnProtocol.WireGuard;

    /// <summary>
    /// When no listener endpoint is available, this throws InvalidOperationException and no context
    /// is built.
    /// </summary>
    public Task<ApplySettingsContext> CreateContext(WebContentBlockerSettings settings)
    {
        // Active ipv4 address of the DNS listener
        var listenerIpEndpoint = _networkAdapterService.GetDnsListenerIpEndpoint()
            ?? throw new InvalidOperationException(
                "Can't create a context without DNS listener IP endpoint.");

        // Only the Wireguard adapter type is listed, not CalvelixWireguardAdapter, which the
        // WireGuard disable flow uses. The rollback allowlist starts empty.
        var context = new ApplySettingsContext
        {
            Settings = settings,
            TypesToUpdate = new() { NetworkAdapterTypes.Wireguard },
            ListenerEndpointIpv4 = listenerIpEndpoint,
            Allowlist = new[] { listenerIpEndpoint.IpAddress },
            AllowlistToRollback = Array.Empty<IPAddress>(),
        };

        return Task.FromResult(context);
    }

    /// <summary>
    /// Leak protection is reconfigured only after the listener is running and the adapter is
    /// updated. The settings are saved and sent last.
    /// </summary>
    public ReversibleWorkflow<ApplySettingsContext> Build()
        => new ReversibleWorkflowBuilder<ApplySettingsContext>()
            .AddStep(_workflowStepFactory.CreateStartLocalDnsListenerStep())
            .AddStep(_workflowStepFactory.CreateUpdateNetworkAdapterStep())
            .AddStep(_workflowStepFactory.CreateReconfigureLeakProtectionStep())
            .AddStep(_workflowStepFactory.CreateSaveWebContentBlockerSettingsToDbStep())
            .AddStep(_workflowStepFactory.CreateSendSettingsToApiStep())
            .Build();
}
