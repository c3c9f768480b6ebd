/*
 * Builds the ProtocolContext that sets how many attempts a protocol gets, whether post-quantum is
 * on, and whether the location is manual. Manual contexts use fixed counts from the options. The
 * other three pick an automatic or regular count and then let restricted mode override it. Only
 * WireGuard asks the mediator for the post-quantum feature flag, which is why it alone is async.
 */
using MediatR;
using Calvelix.Service.Features.FeaturesAvailability.Queries;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Options;

namespace Calvelix.Service.Features.VpnConnection.Factories;

public class ProtocolContextFactory : IProtocolContextFactory
{
    private readonly IMediator _mediator;
    private readonly VpnConnectStrategyOptions _options;

    public ProtocolContextFactory(IMediator mediator, VpnConnectStrategyOptions options)
    {
        _mediator = mediator;
        _options = options;
    }

    /// <summary>
    /// Manual contexts ignore restricted mode and never enable post-quantum.
    /// </summary>
    public ProtocolContext CreateManualOpenVpnTcpProtocolContext()
    {
        return new ProtocolContext
        {
            AttemptCount = _options.ManualOpenVpnTcpAttemptCount, IsPostQuantumEnabled = false, IsManualLocation = true
        };
    }

    public ProtocolContext CreateManualOpenVpnUdpProtocolContext()
    {
        return new ProtocolContext
        {
            AttemptCount = _options.ManualOpenVpnUdpAttemptCount, IsPostQuantumEnabled = false, IsManualLocation = true
        };
    }

    public ProtocolContext CreateOpenVpnTcpProtocolContext(bool isAutomatic, bool isRestricted)
    {
        // For example, isAutomatic true and isRestricted false gives
        // AutomaticOpenVpnTcpAttemptCount, while isRestricted true gives
        // WhenRestrictedAttemptCount whatever isAutomatic is.
        int attemptCount = GetAttemptCount(
            isRestricted,
            isAutomatic
                ? _options.AutomaticOpenVpnTcpAttemptCount
                : _options.OpenVpnTcpAttemptCount);
        
        return new ProtocolContext
        {
            AttemptCount = attemptCount,
            IsPostQuantumEnabled = false,
            IsManualLocation = false
        };
    }

    public ProtocolContext CreateOpenVpnUdpProtocolContext(bool isAutomatic, bool isRestricted)
    {
        int attemptCount = GetAttemptCount(
            isRestricted,
            isAutomatic
                ? _options.AutomaticOpenVpnUdpAttemptCount
                : _options.OpenVpnUdpAttemptCount);
        
        return new ProtocolContext
        {
            AttemptCount = attemptCount,
            IsPostQuantumEnabled = false, 
            IsManualLocation = false
        };
    }

    public async Task<ProtocolContext> CreateWireGuardProtocolContext(bool isAutomatic, bool isRestricted)
    {
        int attemptCount = GetAttemptCount(
            isRestricted,
            isAutomatic
                ? _options.AutomaticWireguardAttemptCount
                : _options.WireGuardAttemptCount);

        // The feature query is awaited inside the initializer, so if it throws, no context is
        // returned.
        var context = new ProtocolContext
        {
            AttemptCount = attemptCount,
            IsPostQuantumEnabled = await GetIsPostQuantumEnabled(),
            IsManualLocation = false
        };
        
        return context;
    }

    private async Task<bool> GetIsPostQuantumEnabled()
    {
        bool isPostQuantumEnabled = await _mediator.Send(new IsFeatureEnabledQuery
        {
            FeatureName = "feature_post_quantum_windows"
        });
     
        return isPostQuantumEnabled; 
    }

    /// <summary>
    /// Restricted mode replaces the passed count outright with the single
    /// WhenRestrictedAttemptCount shared by the TCP, UDP and WireGuard contexts; the passed count
    /// is used only when not restricted.
    /// </summary>
    private int GetAttemptCount(bool isRestricted, int attemptCount)
    {
        if (isRestricted == false)
            return attemptCount;

        return _options.WhenRestrictedAttemptCount;
    }
}
