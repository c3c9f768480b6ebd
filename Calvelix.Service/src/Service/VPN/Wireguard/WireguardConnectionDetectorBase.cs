/*
 * Looks for the WireGuard network adapter through the injected adapter provider and retries the
 * lookup with a Polly policy. Subclasses call DetectNetworkAdapter. It resolves a per-attempt
 * timeout first, then builds the policy, then runs the lookup under it. The timeout comes from a
 * feature-flag query sent through MediatR, with the configured default as the fallback. Any
 * exception, including one from the timeout lookup or the policy, ends as a logged failed Result
 * rather than propagating.
 */
using FluentResults;
using MediatR;
using Polly;
using Calvelix.Service.Features.FeaturesAvailability.Models;
using Calvelix.Service.Features.FeaturesAvailability.Queries;
using Calvelix.Service.VPN.Wireguard.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.Network;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Service.VPN.Wireguard
{
    public abstract class WireguardConnectionDetectorBase
    {
        private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly INetworkAdapterProvider _networkAdapterProvider;
        private readonly IMediator _mediator;
        private readonly WireguardOptions _wireguardOptions;

        protected WireguardConnectionDetectorBase(
            INetworkAdapterProvider networkAdapterProvider,
            IMediator mediator,
            WireguardOptions wireguardOptions)
        {
            _networkAdapterProvider = networkAdapterProvider;
            _mediator = mediator;
            _wireguardOptions = wireguardOptions;
        }

        /// <summary>
        /// Protected entry point for subclasses; retryCount is the number of retries after the
        /// first attempt.
        /// </summary>
        protected async Task<Result> DetectNetworkAdapter(int retryCount, NetworkAdapterCheckMethod detectionMethod, CancellationToken cancellationToken)
        {
            try
            {
                return await ExecuteAdapterDetection(retryCount, detectionMethod, cancellationToken);
            }
            catch (Exception ex)
            {
                // Only the message is logged, not the stack trace.
                _logger.Error("Wireguard adapter detection failed: " + ex.Message);
                return Result.Fail(ex.Message);
            }
        }

        private async Task<Result> ExecuteAdapterDetection(int retryCount, NetworkAdapterCheckMethod detectionMethod, CancellationToken cancellationToken)
        {
            var timeout = await GetAdapterAvailabilityCheckTimeout();
            var policy = CreateDetectionPolicy(retryCount, timeout);

            // The provider call is synchronous and is wrapped in a completed task so the async
            // policy can run it. The token goes to the policy only; the lookup itself never sees
            // it.
            return await policy.ExecuteAsync(_ => Task.FromResult(_networkAdapterProvider.TryToFindCalvelixWireGuardAdapter(detectionMethod)), cancellationToken);
        }

        private async Task<TimeSpan> GetAdapterAvailabilityCheckTimeout()
        {
            var query = new GetFeatureWithConfigQuery<WireguardAdapterExperimentConfig> { FeatureName = "feature_wg_adapter_timeout_increase_windows" };
            var featureConfig = await _mediator.Send(query);

            // A missing, disabled or zero-timeout flag falls back to the default. For example, an
            // enabled flag whose config has a zero timeout still uses
            // DefaultAvailabilityCheckTimeout.
            if (featureConfig == null || !featureConfig.IsEnabled || featureConfig.Config.AvailabilityCheckTimeout == TimeSpan.Zero)
            {
                return _wireguardOptions.DefaultAvailabilityCheckTimeout;
            }

            return featureConfig.Config.AvailabilityCheckTimeout;
        }

        /// <summary>
        /// Retries on a thrown exception or a failed Result. A retryCount of 3 allows up to 4
        /// lookups, each bounded by the resolved timeout.
        /// </summary>
        private static AsyncPolicy<Result> CreateDetectionPolicy(int retryCount, TimeSpan timeout) =>
            Policy<Result>
                .Handle<Exception>()
                .OrResult(p => p.IsFailed)
                .RetryAsync(retryCount)
                .WithTimeoutForEachRetryAsync(timeout);
    }
}
