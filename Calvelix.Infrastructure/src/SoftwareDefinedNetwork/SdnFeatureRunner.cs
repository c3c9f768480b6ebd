/*
 * Starts a chosen SDN feature on the server and keeps it enabled with a periodic self-heal timer.
 * StartSdnFeature first turns the feature on, or turns SDN off when no feature is given. It starts
 * the timer only when TryStartSdnFeature says there is something to check or retry. Each tick then
 * either confirms the feature is still enabled and re-enables it if not, or retries the turn-off
 * until the server confirms it. All work is tied to the token from SdnFeatureManager, so a
 * superseded run stops acting once that token is cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Concurrency;
using Calvelix.Domain.Locations;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork;

public class SdnFeatureRunner : ISdnFeatureRunner
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IIdacServiceClient _client;
    private readonly SdnOptions _options;
    /// <summary>
    /// One timer serves every run; each start and stop applies to whichever feature was started
    /// last.
    /// </summary>
    private readonly ITimerObsolete _sdnFeatureSelfHealTimer;

    public SdnFeatureRunner(ITimerObsolete sdnFeatureSelfHealTimer, IIdacServiceClient client, SdnOptions options)
    {
        _sdnFeatureSelfHealTimer = sdnFeatureSelfHealTimer;
        _client = client;
        _options = options;
    }

    public async Task StartSdnFeature(ISdnFeature sdnFeature, Location location, CancellationToken cancellationToken)
    {
        if (!await TryStartSdnFeature(sdnFeature, location, cancellationToken))
        {
            _logger.Info("No SDN feature is enabled so health check timer was not started.");
            return;
        }

        _logger.Info("SDN feature health check timer has been started.");
        // executeAtStart makes the first check run at once. The callback captures the token, so
        // after SetNewCurrentFeature cancels it each tick returns early.
        _sdnFeatureSelfHealTimer.Start(
            _options.FeatureSelfHealDelay,
            () => SelfHealSdnFeature(sdnFeature, location, cancellationToken),
            executeAtStart: true);
    }

    /// <summary>
    /// Only stops the timer; the server keeps whatever unit is currently routed.
    /// </summary>
    public void StopSdnFeature()
    {
        _logger.Info("SDN feature heath check timer has been stopped.");
        _sdnFeatureSelfHealTimer.Stop();
    }

    /// <summary>
    /// Returns whether the self-heal timer should run. An exception also returns true, so the timer
    /// keeps retrying, unless the run was cancelled.
    /// </summary>
    private async Task<bool> TryStartSdnFeature(ISdnFeature sdnFeatureClient, Location location, CancellationToken cancellationToken)
    {
        if (cancellationToken.IsCancellationRequested)
        {
            return false;
        }

        try
        {
            // With no feature the timer is stopped first. A failed turn-off returns true so the
            // timer's ticks retry it; a successful one returns false and leaves the timer off.
            if (sdnFeatureClient == null)
            {
                _logger.Info("SDN feature is not selected or not available in current location.");
                _sdnFeatureSelfHealTimer.Stop();
                if (!await TurnOffSdnFeature(cancellationToken))
                {
                    return true;
                }

                return false;
            }

            _logger.Info("Turning on current SDN feature.");
            // Returns true after TurnOn even when the server rejected the reroute, because the
            // self-heal ticks check the status and try again.
            await sdnFeatureClient.TurnOn(location, cancellationToken);
            return true;
        }
        catch (Exception e)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            _logger.Error($"Could not start SDN feature: {e.Message}.");
            return true;
        }
    }

    private async Task SelfHealSdnFeature(ISdnFeature sdnFeatureClient, Location location, CancellationToken cancellationToken)
    {
        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

        try
        {
            // Retries a failed turn-off; the timer stops only once the server confirms it.
            if (sdnFeatureClient == null)
            {
                _logger.Info("Trying to turn off SDN feature");
                if (!await TurnOffSdnFeature(cancellationToken))
                {
                    return;
                }

                _logger.Info("SDN feature health check timer has been stopped.");
                _sdnFeatureSelfHealTimer.Stop();
                return;
            }

            // IsEnabled also returns true when no status could be read, so such a tick changes
            // nothing.
            if (await sdnFeatureClient.IsEnabled(location, cancellationToken))
            {
                _logger.Info("Current SDN feature is already enabled");
                return;
            }

            _logger.Info("Current SDN feature is not enabled, trying to enable");
            await sdnFeatureClient.TurnOn(location, cancellationToken);
        }
        catch (Exception e)
        {
            // Errors are only logged, so the timer keeps ticking.
            _logger.Error($"Could not self heal SDN feature: {e.Message}");
        }
    }

    private async Task<bool> TurnOffSdnFeature(CancellationToken cancellationToken)
    {
        _logger.Info("Turning off SDN feature");
        // Routing to an empty unit is how SDN is turned off. It counts as done only when a reply
        // arrives with IsSuccess set.
        var serverReply = await _client.RerouteToSdnUnit(string.Empty, cancellationToken, null);
        if (serverReply.HasValue && serverReply.Value.IsSuccess)
        {
            return true;
        }

        _logger.Info("Failed to turn off SDN feature");
        return false;
    }
}
