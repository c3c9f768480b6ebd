/*
 * Detects the WireGuard adapter by the address-table check method, using the base class's retry,
 * per-attempt timeout and error-to-Result handling. It applies the configured default retry count
 * when none is given.
 */
using FluentResults;
using MediatR;
using Calvelix.Service.VPN.Wireguard.Options;
using Calvelix.Utilities.Network;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Service.VPN.Wireguard
{
    public class WireguardConnectionDetectorLegacy : WireguardConnectionDetectorBase, IWireguardConnectionDetector
    {
        /// <summary>
        /// The base class keeps its options private, so a separate reference is held here for the
        /// default retry count.
        /// </summary>
        private readonly WireguardOptions _wireguardOptions;

        public WireguardConnectionDetectorLegacy(
            INetworkAdapterProvider networkAdapterProvider,
            IMediator mediator,
            WireguardOptions wireguardOptions)
            : base(networkAdapterProvider, mediator, wireguardOptions)
        {
            _wireguardOptions = wireguardOptions;
        }

        public async Task<Result> WaitForNetworkAdapter(int? retryCount = default, CancellationToken cancellationToken = default)
        {
            // A null count means the default. When called from the composite detector, the count
            // is normally already set.
            retryCount ??= _wireguardOptions.DefaultAvailabilityCheckRetryCount;
            return await DetectNetworkAdapter(retryCount.Value, NetworkAdapterCheckMethod.AddressTable, cancellationToken);
        }
    }
}
