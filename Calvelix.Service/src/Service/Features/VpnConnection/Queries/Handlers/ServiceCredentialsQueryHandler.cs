/*
 * Answers a ServiceCredentialsQuery sent through MediatR by awaiting the injected credentials
 * provider and returning its ServiceCredentials unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Models;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Providers;

namespace Calvelix.Service.Features.VpnConnection.Queries.Handlers;

public class ServiceCredentialsQueryHandler : IRequestHandler<ServiceCredentialsQuery, ServiceCredentials>
{
    private readonly IServiceCredentialsProvider _serviceCredentialsProvider;

    public ServiceCredentialsQueryHandler(IServiceCredentialsProvider serviceCredentialsProvider)
    {
        _serviceCredentialsProvider = serviceCredentialsProvider;
    }

    public async Task<ServiceCredentials> Handle(ServiceCredentialsQuery request, CancellationToken cancellationToken)
    {
        // The request carries no data, and the cancellation token is not passed on, so this only
        // delegates to the provider.
        return await _serviceCredentialsProvider.GetServiceCredentials();
    }
}
