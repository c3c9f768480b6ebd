/*
 * Wraps another IIdacServiceClient and logs each call's outcome: a None result as an error, a
 * value at info level with its status fields. Results pass through unchanged, and exceptions
 * propagate unlogged because there is no try block. The inner client's OnSdnFeatureChanged is
 * forwarded so callers can subscribe on the outermost decorator.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;
using Calvelix.Utilities.Functional;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter
{
    public class IdacServiceClientLoggingDecorator : IIdacServiceClient
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IIdacServiceClient _innerClient;

        public IdacServiceClientLoggingDecorator(IIdacServiceClient innerClient)
        {
            _innerClient = innerClient;
            // Forwarded with the original sender, so handlers see the client that raised the event
            // rather than this decorator.
            _innerClient.OnSdnFeatureChanged += (sender, sdnUnit) => OnSdnFeatureChanged?.Invoke(sender, sdnUnit);
        }

        public event EventHandler<string> OnSdnFeatureChanged;

        public async Task<Option<SdnStatus>> GetSdnStatus(CancellationToken cancellationToken)
        {
            var statusReply = await _innerClient.GetSdnStatus(cancellationToken);
            
            Log(statusReply);

            return statusReply;
        }

        public async Task<Option<ServerReply>> RerouteToSdnUnit(string sdnUnit, CancellationToken cancellationToken, SdnOptions sdnOptions = null)
        {
            // Logged before the call, so the attempt is recorded even when the inner call throws.
            _logger.Info($"Routing to \"{sdnUnit}\" SDN unit.");
            var serverReply = await _innerClient.RerouteToSdnUnit(sdnUnit, cancellationToken, sdnOptions);
            
            Log(serverReply, sdnUnit);

            return serverReply;
        }

        /// <summary>
        /// The unit name is used only in the message; a None reply carries no detail, so only a
        /// generic error is written.
        /// </summary>
        private static void Log(Option<ServerReply> serverReply, string sdnUnit)
        {
            if (!serverReply.HasValue)
            {
                _logger.Error("An error occured when communicating with gRPC server.");
                return;
            }
            
            _logger.Info($"Server reply status on SDN unit \"{sdnUnit}\": {serverReply.Value.Status}.");
        }
        
        private static void Log(Option<SdnStatus> statusReply)
        {
            if (!statusReply.HasValue)
            {
                _logger.Error("An error communicating with gRPC server on status check.");
                return;
            }

            _logger.Info($"SDN status: {statusReply.Value.StatusReplyStatus}, " +
                         $"current SDN unit: \"{statusReply.Value.CurrentEnabledUnit}\", " +
                         $"next rotation: {statusReply.Value.NextRotation}.");
        }
    }
}
