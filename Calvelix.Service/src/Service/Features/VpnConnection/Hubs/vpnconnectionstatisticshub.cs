/*
 * Returns upload and download byte counts by sending a VpnConnectionStatisticsQuery through the
 * mediator and copying the two counters from the internal response into the contract's
 * VpnConnectionStatisticsResponse.
 */
using MediatR;
using Calvelix.Service.Features.VpnConnection.Queries;
using Calvelix.Service.Features.VpnConnection.Queries.Responses;
using Calvelix.ServiceContracts.VpnConnection.Hubs;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Hubs;

public class VpnConnectionStatisticsHub : IVpnConnectionStatisticsHub
{
    private readonly IMediator _mediator;

    public VpnConnectionStatisticsHub(IMediator mediator)
    {
        _mediator = mediator;
    }
    
    public async Task<VpnConnectionStatisticsResponse> GetVpnConnectionStatistics()
    {
       VpnConnectionStatisticsQueryResponse response =  await _mediator.Send(new VpnConnectionStatisticsQuery());
       // Only these two counters are carried over from the query response.
       return new VpnConnectionStatisticsResponse{
           DownloadedBytes = response.DownloadedBytes,
            UploadedBytes = response.UploadedBytes
        };
    }
}
