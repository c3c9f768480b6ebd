/*
 * Lazily creates one IDAC gRPC client and shares it. It rebuilds the channel to SdnOptions.Host
 * with insecure credentials whenever the current channel is missing, shut down or in transient
 * failure.
 */
using Grpc.Core;
using NLog;
using Calvelix.IdacProto;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter
{
    public class IdacServiceClientFactory : IIdacServiceClientFactory
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly SdnOptions _options;

        private volatile Channel _channel;
        private volatile IDACService.IDACServiceClient _client;
        private readonly object _lock = new();
        
        public IdacServiceClientFactory(SdnOptions options)
        {
            _options = options;
        }

        public IDACService.IDACServiceClient GetOrCreate()
        {
            // Lock-free fast path; the volatile fields let threads see a channel published by
            // another thread's rebuild.
            if (IsChannelReady())
            {
                return _client;
            }
            
            lock(_lock)
            {
                // Re-checked under the lock so that threads queued behind a rebuild reuse the new
                // client instead of building another one.
                if (IsChannelReady())
                {
                    return _client;
                }

                _logger.Info($"Recreating connection because channel is unusable state: {_channel?.State}.");

                // The old channel's shutdown is started but not awaited.
                _channel?.ShutdownAsync();
                var channel = new Channel(_options.Host, ChannelCredentials.Insecure);
                _client = new IDACService.IDACServiceClient(channel);
                _channel = channel;
            }

            return _client;
        }
        
        /// <summary>
        /// Idle, Connecting and Ready all count as usable, so a channel that has never connected is
        /// returned as it is.
        /// </summary>
        private bool IsChannelReady() =>  _channel != null &&
                                         _channel.State != ChannelState.Shutdown &&
                                         _channel.State != ChannelState.TransientFailure;
    }
}
