/*
 * Waits for the WireGuard network adapter to come up by polling its state under a Polly retry
 * policy, with each attempt bounded by its own timeout. The timeout list comes from a feature-flag
 * configuration fetched through MediatR, or from the options when that is off or fails. The
 * current attempt's timeout travels to the polled delegate through the Polly context and is
 * replaced between retries. Timeouts, cancellation and a final non-Up state all become failed
 * Results instead of exceptions.
 */
using FluentResults;
using MediatR;
using NLog;
using Polly;
using Calvelix.Service.Features.FeaturesAvailability.Models;
using Calvelix.Service.Features.FeaturesAvailability.Queries;
using Calvelix.Service.VPN.Wireguard.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.Network;
using Calvelix.Utilities.Network.Adapters;

namespace Calvelix.Service.VPN.Wireguard
{
    public class WireguardConnectionDetector : IWireguardConnectionDetector
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Context key under which the per-attempt timeout is stored. It is written before the
        /// first attempt and again in the retry callback.
        /// </summary>
        private const string ContextTimeoutKey = "Timeout";
        private readonly INetworkAdapterProvider _networkAdapterProvider;
        private readonly IMediator _mediator;
        private readonly WireguardOptions _wireguardOptions;

        public WireguardConnectionDetector(INetworkAdapterProvider networkAdapterProvider, IMediator mediator, WireguardOptions wireguardOptions)
        {
            _networkAdapterProvider = networkAdapterProvider;
            _mediator = mediator;
            _wireguardOptions = wireguardOptions;
        }

        public async Task<Result> WaitForNetworkAdapter(CancellationToken cancellationToken = default)
        {
            var timeouts = await GetAdapterAvailabilityCheckTimeouts();
            var detectionPolicy = CreateDetectionPolicy(_wireguardOptions.DefaultAvailabilityCheckRetryCount, timeouts);
            // The first attempt uses the first timeout. Later attempts get theirs from the retry
            // callback, so the array must hold at least one entry here.
            var contextForPolicy = CreateContextForRetryPolicy(timeouts.First());
            return await ExecuteAndFormResult(detectionPolicy, contextForPolicy, cancellationToken);
        }

        private async Task<Result> ExecuteAndFormResult(IAsyncPolicy<NetworkAdapterState> detectionPolicy, Context contextForPolicy, CancellationToken cancellationToken)
        {
            try
            {
                // With a retry count of 2 there are up to three attempts. If every attempt returns
                // a non-Up state, the policy hands back the last result instead of throwing, and
                // the check below reports it.
                var adapterState = await detectionPolicy.ExecuteAsync(async (ctx) => await GetAdapterStateWithTimeoutAsync((TimeSpan)ctx[ContextTimeoutKey], cancellationToken), contextForPolicy);
                if (adapterState is NetworkAdapterState.Up)
                {
                    _logger.Info("WireGuard adapter found");
                    return Result.Ok();
                }

                // Reached when all retries are spent and the last state read, such as NotFound, is
                // still not Up.
                _logger.Error($"WireGuard adapter is found but not up, state: {adapterState}");
                return Result.Fail("Wireguard adapter found, but state is invalid");
            }
            catch (TimeoutException e)
            {
                _logger.Error("Wireguard adapter not found because operation timed out");
                return Result.Fail(new ExceptionalError(e));
            }
            catch (OperationCanceledException e)
            {
                _logger.Error("Wireguard adapter detection was canceled");
                return Result.Fail(new ExceptionalError(e));
            }
        }

        private async Task<NetworkAdapterState> GetAdapterStateWithTimeoutAsync(TimeSpan timeout, CancellationToken cancellationToken)
        {
            // The linked source fires on either the caller's token or the per-attempt timeout, so
            // both stop the adapter query.
            using var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            timeoutSource.CancelAfter(timeout);
            // The filter turns only the timeout's cancellation into a TimeoutException, which the
            // policy retries. Cancellation by the caller propagates unchanged.
            try
            {
                return await _networkAdapterProvider.GetWireguardAdapterStateAsyncEx(ifAbsentReturn: NetworkAdapterState.NotFound, timeoutSource.Token);
            }
            catch (OperationCanceledException e) when (!cancellationToken.IsCancellationRequested)
            {
                throw new TimeoutException("WireGuard adapter state check timed out", e);
            }
        }

        private async Task<TimeSpan[]> GetAdapterAvailabilityCheckTimeouts()
        {
            try
            {
                var query = new FeatureWithConfigQuery<WireguardAdapterExperimentConfig> { FeatureName = "feature_wg_adapter_timeout_increase_windows" };
                var feature = await _mediator.Send(query);
                // The null-conditional checks let a missing feature, config or empty list fall
                // through to the defaults. This also guarantees the returned array is non-empty.
                if (feature?.IsEnabled is true && feature?.Config?.AvailabilityCheckTimeouts?.Any() is true)
                {
                    return feature.Config.AvailabilityCheckTimeouts;
                }
            }
            catch (Exception e)
            {
                // Any failure from the mediator is logged and swallowed, so detection still runs
                // with the default timeouts.
                _logger.Warn(e, "Failed to retrieve adapter detection timeouts, using default timeouts");
            }

            return _wireguardOptions.DefaultAvailabilityCheckTimeouts;
        }

        private static Context CreateContextForRetryPolicy(TimeSpan timeoutOnFirstRetry)
        {
            return new Context { { ContextTimeoutKey, timeoutOnFirstRetry } };
        }

        private static IAsyncPolicy<NetworkAdapterState> CreateDetectionPolicy(int retryCount, TimeSpan[] timeouts)
        {
            return Policy
                .Handle<TimeoutException>()
                .OrResult<NetworkAdapterState>(p => p != NetworkAdapterState.Up)
                .RetryAsync(retryCount, (_, retryAttempt, context) =>
                {
                    context[ContextTimeoutKey] = timeouts.GetTimeoutByRetryNr(retryAttempt);
                });
        }
    }
}
