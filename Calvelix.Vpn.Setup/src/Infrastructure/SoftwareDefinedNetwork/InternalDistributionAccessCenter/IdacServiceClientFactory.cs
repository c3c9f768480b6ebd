/*
 * Hands out one shared gRPC client for the configured host. A new channel and client are built
 * only when there is no channel yet, or when the current one is shut down or in transient failure.
 * GetOrCreate checks first without the lock and again under it, so concurrent callers rebuild only
 * once.
 */
using System.Threading;
using Grpc.Core;
using NLog;
using Calvelix.IdacProto;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter
{
    public class IdacServiceClientFactory : IIdacServiceClientFactory
    {
        private readonly SdnOptions _options;
        private readonly object _lock = new object();

        private volatile Channel _channel;
        private volatile IDACService.IDACServiceClient _client;

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public IdacServiceClientFactory(SdnOptions options)
        {
            _options = options;
        }

        public IDACService.IDACServiceClient GetOrCreate()
        {
            if (IsConnected()) return _client;

            var lockTaken = false;
            try
            {
                Monitor.Enter(_lock, ref lockTaken);

                if (IsConnected()) return _client;

                Logger.Info($"Will shutdown IDAC current channel State: {_channel?.State}");
                // The old channel's shutdown is started but not awaited.
                _channel?.ShutdownAsync();

                var channel = new Channel(_options.Host, ChannelCredentials.Insecure);
                // _client is written before _channel, so an unlocked caller that sees the new
                // channel as connected also reads the new client.
                _client = new IDACService.IDACServiceClient(channel);
                _channel = channel;
            }
            finally
            {
                if (lockTaken) Monitor.Exit(_lock);
            }

            return _client;
        }

        /// <summary>
        /// Idle, Connecting and Ready all count as connected, so a channel still connecting is
        /// reused rather than rebuilt.
        /// </summary>
        private bool IsConnected()
        {
            if (_channel != null)
            {
                if (_channel.State == ChannelState.Shutdown) return false;
                if (_channel.State == ChannelState.TransientFailure) return false;

                return true;
            }

            return false;
        }
    }
}
