/*
 * Context for the DNS resolution check step, exposing only the IPv4 listener endpoint.
 */
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common;

public interface ICheckDnsResolutionSettings
{
    IpEndpoint ListenerEndpointIpv4 { get; }
}
