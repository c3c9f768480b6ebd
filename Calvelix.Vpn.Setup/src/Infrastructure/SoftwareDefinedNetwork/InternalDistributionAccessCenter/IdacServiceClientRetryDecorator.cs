/*
 * Adds retries around another IIdacServiceClient's status and reroute calls, waiting the interval
 * from SdnOptions between attempts, and logs failures. When the retries give up or an exception
 * escapes, the caller gets Option.None. A reroute reply that is not successful is turned into an
 * exception so that the same retry loop repeats it. Feature-change events from the inner client
 * are passed on to this decorator's own subscribers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using NLog;
using Calvelix.Domain.Functional;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter
{
    public class IdacServiceClientRetryDecorator : IIdacServiceClient
    {
        private readonly IIdacServiceClient _innerClient;
        private readonly SdnOptions _options;
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Backing delegate for OnSdnFeatureChanged, because the event is declared with explicit
        /// add and remove accessors.
        /// </summary>
        private EventHandler<string> _onSdnFeatureChanged;

        public IdacServiceClientRetryDecorator(IIdacServiceClient innerClient, SdnOptions options)
        {
            _innerClient = innerClient;
            _options = options;

            // Subscribes once here, so forwarding works for the decorator's whole lifetime without
            // any setup call.
            _innerClient.OnSdnFeatureChanged += InnerClientOnOnSdnFeatureChanged;
        }

        public event EventHandler<string> OnSdnFeatureChanged
        {
            add => _onSdnFeatureChanged += value;
            remove => _onSdnFeatureChanged -= value;
        }

        public async Task<Option<SdnStatus>> GetSdnStatus(CancellationToken cancellationToken)
        {
            try
            {
                // Only RpcException counts as retryable, and only while the token is not
                // cancelled. Each failure is logged through HandleException.
                return await new Retry<Option<SdnStatus>>(
                        _options.GetStatusRetryCount,
                        (int) _options.RequestRetryInterval.TotalMilliseconds,
                        // HandleException:
                        exception => exception is RpcException && !cancellationToken.IsCancellationRequested,
                        log: (exception, _) => { HandleException(exception); },
                        // DoWork:
                        () => _innerClient.GetSdnStatus(cancellationToken)
                    )
                    .FallbackIfAllRetriesFail(Option<SdnStatus>.None);
            }
            catch (Exception tt)
            {
                // Any exception that escapes the retry wrapper, including one the predicate
                // rejected, is logged and becomes None.
                HandleException(tt);
                return Option<SdnStatus>.None;
            }
        }

        public async Task<Option<ServerReply>> RerouteToSdnUnit(string sdnUnit, CancellationToken cancellationToken,
            SdnOptions sdnOptions = null)
        {
            // When no options are passed, the constructor's options are used. The chosen options
            // set the retry count and interval, and are also passed to the inner client.
            sdnOptions ??= _options;

            try
            {
                return await new Retry<Option<ServerReply>>(
                        sdnOptions.FunctionRetryCount,
                        (int) sdnOptions.RequestRetryInterval.TotalMilliseconds,
                        // HandleException:
                        exception =>
                            (exception is RpcException || exception is SdnException) && !cancellationToken.IsCancellationRequested,
                        log: (exception, _) => { HandleException(exception); },
                        // DoWork:
                        async () => await Retry(() => _innerClient.RerouteToSdnUnit(sdnUnit, cancellationToken, sdnOptions))
                    )
                    .FallbackIfAllRetriesFail(Option<ServerReply>.None);
            }
            catch (Exception tt)
            {
                HandleException(tt);
                return Option<ServerReply>.None;
            }
        }

        private static async Task<ServerReply> Retry(Func<Task<Option<ServerReply>>> func)
        {
            var result = await func();

            // A reply with IsSuccess false becomes an SdnException, which the outer predicate
            // accepts as retryable.
            if (result.Value.IsSuccess)
            {
                return result.Value;
            }
            else
            {
                throw new SdnException("Failed to reroute to currently connected server");
            }
        }

        private static void HandleException(Exception ex)
        {
            // For gRPC failures only the status code is logged; for other errors the exception
            // message is logged.
            if (ex is RpcException excpt)
            {
                Log.Error($"Failed to rich idac service with status code \"{excpt.StatusCode}\"");
            }
            else
            {
                Log.Error("Failed to reroute to currently connected server: " + ex.Message);
            }
        }

        private void InnerClientOnOnSdnFeatureChanged(object o, string s)
        {
            // Passes on the inner client's sender rather than this decorator.
            _onSdnFeatureChanged?.Invoke(o, s);
        }
    }
}
