/*
 * Answers ActiveDnsServerQuery by awaiting the injected DNS server provider and returning its
 * address array.
 */
using MediatR;
using System.Net;
using System.Threading.Tasks;
using System.Threading;
using Calvelix.Service.Features.VpnConnection.Providers;

namespace Calvelix.Service.Features.VpnConnection.Queries.Handlers;

public class DnsServerQueryHandler : IRequestHandler<ActiveDnsServerQuery, IPAddress[]>
{
    private readonly IDnsServerProvider _dnsServerProvider;

    public DnsServerQueryHandler(IDnsServerProvider dnsServerProvider)
    {
        _dnsServerProvider = dnsServerProvider;
    }

    public async Task<IPAddress[]> Handle(ActiveDnsServerQuery request, CancellationToken cancellationToken)
    {
        // The cancellation token is not forwarded, so the query runs until the provider call
        // completes.
        return await _dnsServerProvider.GetActiveDnsServers();
    }
}
