/*
 * Byte totals for the statistics query; required init means both must be set at creation.
 */
namespace Calvelix.Service.Features.VpnConnection.Queries.Responses;

public record VpnConnectionStatisticsQueryResponse
{
    required public long DownloadedBytes { get; init; }
    required public long UploadedBytes { get; init; }
}
