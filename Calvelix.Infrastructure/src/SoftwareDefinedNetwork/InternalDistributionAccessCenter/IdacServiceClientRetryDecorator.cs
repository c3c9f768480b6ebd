/*
 * Adds retries around another IIdacServiceClient using the Retry helper. Status checks use
 * GetStatusRetryCount and reroutes use FunctionRetryCount, both with RequestRetryInterval between
 * attempts. Exhausted retries and any exception that escapes the helper both become None, so
 * callers see failures only as None. Retrying is no longer allowed once the caller's token is
 * cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using NLog;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Functional;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter
{
    public class IdacServiceClientRetryDecorator : IIdacServiceClient
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IIdacServiceClient _innerClient;
        private readonly SdnOptions _options;

        public IdacServiceClientRetryDecorator(IIdacServiceClient innerClient, SdnOptions options)
        {
            _innerClient = innerClient;
            _options = options;
            // Forwarded so that subscribers of this decorator still receive reroute notifications
            // raised by the inner client.
            _innerClient.OnSdnFeatureChanged += (sender, sdnUnit) => OnSdnFeatureChanged?.Invoke(sender, sdnUnit);
        }

        public event EventHandler<string> OnSdnFeatureChanged;

        public async Task<Option<SdnStatus>> GetSdnStatus(CancellationToken cancellationToken)
        {
            try
            {
                // The interval is passed as whole milliseconds, for example 1.5 s becomes 1500.
                // Only RpcException is retryable here, because status replies are not checked for
                // success.
                return await new Retry<Option<SdnStatus>>(_options.GetStatusRetryCount,
                                                       (int)_options.RequestRetryInterval.TotalMilliseconds,
                                                       ex => (ex is RpcException) && !cancellationToken.IsCancellationRequested,
                                                       (ex, msg) => LogException(ex),
                                                       async () => await _innerClient.GetSdnStatus(cancellationToken))
                                                   .FallbackIfAllRetriesFail(Option<SdnStatus>.None);
            }
            catch (Exception ex)
            {
                // Any exception that leaves the retry helper is logged and mapped to None, so this
                // method does not throw.
                LogException(ex);
                return Option<SdnStatus>.None;
            }
        }

        public async Task<Option<ServerReply>> RerouteToSdnUnit(string sdnUnit, CancellationToken cancellationToken, SdnOptions sdnOptions = null)
        {
            // The per-call options choose the retry count and interval, and they are passed down
            // so the inner client uses their timeout.
            sdnOptions ??= _options;

            try
            {
                // Unlike the status check, a reply that arrives but is not successful is retried
                // as well, because ExecuteSdnFunction turns it into an SdnException.
                return await new Retry<Option<ServerReply>>(sdnOptions.FunctionRetryCount,
                                                         (int)sdnOptions.RequestRetryInterval.TotalMilliseconds,
                                                         ex => (ex is RpcException || ex is SdnException) && !cancellationToken.IsCancellationRequested,
                                                         (ex, msg) => LogException(ex),
                                                         async () => await ExecuteSdnFunction(async () => await _innerClient.RerouteToSdnUnit(sdnUnit, cancellationToken, sdnOptions)))
                                                   .FallbackIfAllRetriesFail(Option<ServerReply>.None);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Option<ServerReply>.None;
            }
        }

        /// <summary>
        /// Unwraps the inner result and throws SdnException for Failure or Unknown, the statuses
        /// IsSuccess rejects. A negative server answer therefore takes the same retry path as a
        /// transport error.
        /// </summary>
        private static async Task<ServerReply> ExecuteSdnFunction(Func<Task<Option<ServerReply>>> sdnFunction)
        { 
            var serverReply = await sdnFunction();

            if (serverReply.Value.IsSuccess)
            {
                return serverReply.Value;
            }
                
            throw new SdnException("SDN server returned failure.");
        }

        /// <summary>
        /// An RpcException is logged by its status code only; any other exception is logged by its
        /// message.
        /// </summary>
        private static void LogException(Exception ex)
        {
            if (ex is RpcException rpcException)
            {
                _logger.Error($"SDN server call failed. Status: {rpcException.StatusCode}");
                return;
            }

            _logger.Error($"SDN server call failed: {ex.Message}");
        }
    }
}
