/*
 * Immutable pair of uploaded and downloaded byte counts, with a shared Zero instance for no
 * traffic.
 */
namespace Calvelix.Service.Features.VpnConnection.Models;

public record TransferredData 
{
    public required long UploadedBytes { get; init; }
    public required long DownloadedBytes { get; init; }

    public static TransferredData Zero { get; } = new()
    {
        DownloadedBytes = 0,
        UploadedBytes = 0
    };

}
