/*
 * Response record holding downloaded and uploaded byte counts as 64-bit longs.
 */
namespace Calvelix.ServiceContracts.VpnConnection.Models;

public record VpnConnectionStatisticsResponse
{
    public required long DownloadedBytes { get; init; }

    public required long UploadedBytes { get; init; }
}
