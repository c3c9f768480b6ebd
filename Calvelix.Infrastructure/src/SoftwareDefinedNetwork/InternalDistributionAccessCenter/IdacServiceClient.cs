/*
 * Talks to the IDAC gRPC service directly. Each method takes the shared client from the factory,
 * sends one request bounded by ServerResponseTimeout, and maps the proto reply to a contract model
 * through Mapper. It neither retries nor logs; the retry and logging decorators wrap it and
 * re-raise its OnSdnFeatureChanged event.
 */
using System;
using System.Net.Cache;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Functional;
using Calvelix.IdacProto;
using ServerReply = Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models.ServerReply;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter
{
    public class IdacServiceClient : IIdacServiceClient
    {
        private readonly IIdacServiceClientFactory _clientFactory;
        private readonly SdnOptions _options;

        public IdacServiceClient(SdnOptions options, IIdacServiceClientFactory clientFactory)
        {
            _options = options;
            _clientFactory = clientFactory;
        }

        public event EventHandler<string> OnSdnFeatureChanged;

        public async Task<Option<SdnStatus>> GetSdnStatus(CancellationToken cancellationToken)
        {
            // The caller's token is checked only here. A token that is already cancelled yields
            // None without contacting the server, while the gRPC call itself is cancelled only by
            // the timeout token below.
            if (cancellationToken.IsCancellationRequested)
            {
                return Option<SdnStatus>.None;
            }
            
            var client = _clientFactory.GetOrCreate();
            // Example: a 5 s ServerResponseTimeout cancels the call 5 s after this point, which
            // surfaces as an RpcException that the retry decorator treats as retryable.
            var timeoutToken = new CancellationTokenSource(_options.ServerResponseTimeout).Token;

            var serverStatus = await client.GetSDNStatusAsync(new SDNStatusRequest(), cancellationToken: timeoutToken);

            return serverStatus.ToSdnStatus();
        }
        
        public async Task<Option<ServerReply>> RerouteToSdnUnit(string sdnUnit, CancellationToken cancellationToken, SdnOptions sdnOptions = null)
        {
            // A per-call options object overrides the injected one; only its ServerResponseTimeout
            // is used here.
            sdnOptions ??= _options;
            
            if (cancellationToken.IsCancellationRequested)
            {
                return Option<ServerReply>.None;
            }

            var request = new RerouteToSDNUnitRequest { SdnUnit = sdnUnit };
            
            var client = _clientFactory.GetOrCreate();
            var timeoutToken = new CancellationTokenSource(sdnOptions.ServerResponseTimeout).Token;
            var serverReply = await client.RerouteToSDNUnitAsync(request, cancellationToken: timeoutToken);
            
            // Raised once the call returns, whatever status the reply carries; if the call throws,
            // no event is raised.
            OnSdnFeatureChanged?.Invoke(this, sdnUnit);

            return serverReply.ToServerReply();
        }
    }
}
