using Calvelix.Infrastructure.Features.VpnConnection.Clients;
using Calvelix.Infrastructure.Features.VpnConnection.Managers;
using Calvelix.ServiceContracts.VpnConnection.Models;
using FluentResults;
using NSubstitute;

namespace Calvelix.Infrastructure.Tests;

public class TransferredDataTests
{
    private readonly IVpnConnectionStatisticsClient _statistics = Substitute.For<IVpnConnectionStatisticsClient>();

    [Fact]
    public async Task DataIsCountedFromTheLastResetAndFromZeroOnceTheServiceStartsCountingAgain()
    {
        var manager = new TransferredDataManager(_statistics);
        // These counts become the baseline taken at reset.
        ServiceReports(uploaded: 100, downloaded: 1_000);
        await manager.ResetData();

        // 150 - 100 = 50 uploaded and 1600 - 1000 = 600 downloaded since the reset.
        ServiceReports(uploaded: 150, downloaded: 1_600);
        var sinceReset = await manager.GetTransferredData();
        // Counts below the baseline mean the service began counting again. They are taken as they
        // stand (20, 30), never as negative differences.
        ServiceReports(uploaded: 20, downloaded: 30);
        var newConnection = await manager.GetTransferredData();

        Assert.Equal((50L, 600L), (sinceReset.Upload, sinceReset.Download));
        Assert.Equal((20L, 30L), (newConnection.Upload, newConnection.Download));
    }

    [Fact]
    public async Task FailedStatisticsReadGivesZero()
    {
        // A failed read must yield zeros instead of throwing or keeping older numbers.
        _statistics.GetVpnConnectionStatistics().Returns(Result.Fail<VpnConnectionStatisticsResponse>("service stopped"));

        var data = await new TransferredDataManager(_statistics).GetTransferredData();

        Assert.Equal((0L, 0L), (data.Upload, data.Download));
    }

    private void ServiceReports(long uploaded, long downloaded) =>
        _statistics.GetVpnConnectionStatistics().Returns(Result.Ok(new VpnConnectionStatisticsResponse
        {
            UploadedBytes = uploaded,
            DownloadedBytes = downloaded
        }));
}
