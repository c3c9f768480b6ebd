/*
 * Context shared by the factory's listener start and proxy stop steps: the IPv4 listener endpoint
 * and the blocker settings.
 */
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common;

public interface IDnsFilterSettings
{
    IpEndpoint ListenerEndpointIpv4 { get; }
    WebContentBlockerSettings Settings { get; }
}
