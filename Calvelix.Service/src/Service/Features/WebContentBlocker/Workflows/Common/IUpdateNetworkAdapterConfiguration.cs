/*
 * Lists the adapters to update plus the IPv4 listener endpoint. ListenerEndpointIpv4 has the same
 * name as in other contexts, so one class can satisfy them all with one property.
 */
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common;

public interface IUpdateNetworkAdapterConfiguration
{
    List<NetworkAdapterConfiguration> NetworkAdaptersToUpdate { get; }
    IpEndpoint ListenerEndpointIpv4 { get; }
}
