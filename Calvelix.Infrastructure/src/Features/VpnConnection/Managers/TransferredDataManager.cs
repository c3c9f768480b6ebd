using System.Threading.Tasks;
using Calvelix.Domain.TransferredData;
using Calvelix.Infrastructure.Features.VpnConnection.Clients;

namespace Calvelix.Infrastructure.Features.VpnConnection.Managers;

/// <summary>
/// Data moved through the tunnel, read from the service's connection statistics and counted from
/// the last reset. A failed read gives zero.
/// </summary>
public class TransferredDataManager : ITransferredData
{
    private readonly IVpnConnectionStatisticsClient _statisticsClient;
    private TransferredDataEntry _resetPoint = TransferredDataEntry.Zero;

    public TransferredDataManager(IVpnConnectionStatisticsClient statisticsClient)
    {
        _statisticsClient = statisticsClient;
    }

    public async Task ResetData()
    {
        _resetPoint = await ReadTotals() ?? _resetPoint;
    }

    public async Task<TransferredDataEntry> GetTransferredData()
    {
        var totals = await ReadTotals();
        if (totals is null)
        {
            return TransferredDataEntry.Zero;
        }

        // Totals below the reset point mean the service counts a new connection from zero.
        if (totals.Upload < _resetPoint.Upload || totals.Download < _resetPoint.Download)
        {
            _resetPoint = TransferredDataEntry.Zero;
        }

        return new TransferredDataEntry(totals.Upload - _resetPoint.Upload, totals.Download - _resetPoint.Download);
    }

    private async Task<TransferredDataEntry?> ReadTotals()
    {
        var result = await _statisticsClient.GetVpnConnectionStatistics();
        return result.IsSuccess
            ? new TransferredDataEntry(result.Value.UploadedBytes, result.Value.DownloadedBytes)
            : null;
    }
}
