/*
 * Runs a connectivity check at selected connection stages, gated by a remotely configured feature.
 * Initialize asks the mediator for the feature and its config. When the feature is enabled, the
 * config is mapped to the set of stages to check; otherwise the set stays empty and CheckNetwork
 * does nothing. CheckNetwork pings the configured hosts with a per-ping timeout and publishes an
 * event with the connection id, the stage and the success flag. Exceptions in either path are
 * logged, not rethrown. A call made before Initialize has finished sees no stages and skips.
 */
using MediatR;
using NLog;
using Calvelix.Infrastructure.Networking.NetworkPing;
using Calvelix.Messaging;
using Calvelix.Service.Features.FeaturesAvailability.Models;
using Calvelix.Service.Features.FeaturesAvailability.Queries;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.VpnConnection.Experiments.Models;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Models.Mappers;
using Calvelix.Service.Features.VpnConnection.Options;

namespace Calvelix.Service.Features.VpnConnection.Common;

public class NetworkChecker : INetworkChecker
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IMediator _mediator;
    private readonly INetworkPinger _networkPinger;
    private readonly IEventAggregator _eventAggregator;
    private readonly VpnConnectionNetworkCheckerOptions _options;

    /// <summary>
    /// Starts empty and is replaced only when Initialize gets an enabled feature; a failed or
    /// disabled lookup leaves it empty.
    /// </summary>
    private NetworkCheckStage[] _checkStages;

    public NetworkChecker(
        IMediator mediator,
        INetworkPinger networkPinger,
        IEventAggregator eventAggregator,
        VpnConnectionNetworkCheckerOptions options)
    {
        _mediator = mediator;
        _networkPinger = networkPinger;
        _eventAggregator = eventAggregator;
        _options = options;

        _checkStages = [];
    }

    public async Task Initialize()
    {
        try
        {
            var result = await GetExperiment();
            // A null result and a disabled feature are handled the same way, so the stage set
            // stays empty.
            if (result?.IsEnabled != true)
            {
                return;
            }

            _checkStages = NetworkCheckStageMapper.ToNetworkCheckStages(result.Config).ToArray();
        }
        catch (Exception e)
        {
            _logger.Error(e, "Network checker initiazliation failed");
        }
    }

    public async Task CheckNetwork(Guid connectionId, NetworkCheckStage stage, CancellationToken cancellationToken)
    {
        try
        {
            // Stages missing from the configured set return without pinging and without publishing
            // any event.
            if (!ShouldCheckNetworkOnStage(stage))
            {
                return;
            }

            // Only the combined IsSuccess of the multi-host ping is passed on, not the per-host
            // results.
            var result = await _networkPinger.PingMultipleAsync(_options.NetworkCheckHosts, _options.NetworkCheckSinglePingTimeout, cancellationToken);
            await NotifyConnectionNetworkCheckFinished(connectionId, stage, result.IsSuccess);
        }
        catch (Exception e)
        {
            _logger.Error(e, $"Network check failed for connectionId: {connectionId}, stage: {stage}.");
        }
    }

    private bool ShouldCheckNetworkOnStage(NetworkCheckStage stage)
    {
        return _checkStages.Contains(stage);
    }

    private async Task<FeatureWithConfig<ConnectionNetworkCheckerExperimentConfig>?> GetExperiment()
    {
        var query = new FeatureWithConfigQuery<ConnectionNetworkCheckerExperimentConfig>
        {
            FeatureName = "feature_connection_network_checker_windows"
        };

        return await _mediator.Send(query);
    }

    private async Task NotifyConnectionNetworkCheckFinished(Guid connectionId, NetworkCheckStage stage, bool isSuccess)
    {
        await _eventAggregator.PublishAsync(new ConnectionNetworkCheckFinished
        {
            ConnectionId = connectionId,
            Stage = stage,
            IsSuccess = isSuccess
        });
    }
}
