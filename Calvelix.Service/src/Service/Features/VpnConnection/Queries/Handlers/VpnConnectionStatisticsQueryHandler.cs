/*
 * Answers a VpnConnectionStatisticsQuery by reading transferred byte counts from the injected
 * provider and copying them into a response record.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Calvelix.Service.Features.VpnConnection.Queries.Responses;
using Calvelix.Service.Features.VpnConnection.Providers;

namespace Calvelix.Service.Features.VpnConnection.Queries.Handlers;

public class VpnConnectionStatisticsQueryHandler : IRequestHandler<VpnConnectionStatisticsQuery, VpnConnectionStatisticsQueryResponse>
{
    private readonly ITransferredDataProvider _transferredDataProvider;

    public VpnConnectionStatisticsQueryHandler(ITransferredDataProvider transferredDataProvider)
    {
        _transferredDataProvider = transferredDataProvider;
    }

    public async Task<VpnConnectionStatisticsQueryResponse> Handle(VpnConnectionStatisticsQuery request, CancellationToken cancellationToken)
    {
        // Download and upload totals come from one call, so both values in the response share one
        // reading; the cancellation token is not forwarded.
        var transferredData = await _transferredDataProvider.GetTransferredData();

        // Copying into a separate record keeps the provider's data type out of the query's public
        // result.
        return new VpnConnectionStatisticsQueryResponse
        {
            DownloadedBytes = transferredData.DownloadedBytes,
            UploadedBytes = transferredData.UploadedBytes
        };
    }
}
