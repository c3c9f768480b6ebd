/*
 * Queries SDN status and requests a reroute through a client taken from the factory, then maps
 * each wire reply into a contract model with the Mapper extensions. Both calls return None without
 * contacting the server if the caller's token is already cancelled. Once a request starts, only a
 * fresh timeout token built from ServerResponseTimeout can cancel it. After a reroute reply
 * arrives, OnSdnFeatureChanged is raised with the requested unit name.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.Functional;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;
using Calvelix.IdacProto;
using Calvelix.Utilities;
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

        public event EventHandler<string>? OnSdnFeatureChanged;

        public async Task<Option<SdnStatus>> GetSdnStatus(CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return Option<SdnStatus>.None;
            }

            var client = _clientFactory.GetOrCreate();
            // The caller's token is checked only before the call and is not passed on, so a
            // ServerResponseTimeout of 5 seconds cancels the request after 5 seconds even if the
            // caller cancels sooner.
            var serverResponseTimeoutToken = new CancellationTokenSource(_options.ServerResponseTimeout).Token;
            var status = await client.GetSDNStatusAsync(new SDNStatusRequest(), cancellationToken: serverResponseTimeoutToken);
            return status.ToSdnStatus();
        }

        public async Task<Option<ServerReply>> RerouteToSdnUnit(
            string sdnUnit,
            CancellationToken cancellationToken,
            SdnOptions? sdnOptions = null)
        {
            // Per-call options replace the constructor options for this request, and here they
            // only supply the timeout.
            sdnOptions ??= _options;
            if (cancellationToken.IsCancellationRequested)
            {
                return Option<ServerReply>.None;
            }

            var request = new RerouteToSDNUnitRequest
            {
                SdnUnit = sdnUnit
            };

            var client = _clientFactory.GetOrCreate();
            var serverResponseTimeoutToken = new CancellationTokenSource(sdnOptions.ServerResponseTimeout).Token;
            var serverSdnReply = await client.RerouteToSDNUnitAsync(request, cancellationToken: serverResponseTimeoutToken);
            // This runs only if the awaited call did not throw, and it fires before mapping for
            // every reply status, including Failure and NotModified.
            OnSdnFeatureChanged?.Invoke(this, sdnUnit);
            return serverSdnReply.ToServerReply();
        }
    }
}
