using TelleRen.Persistence.Contracts.Scanning;
using TelleRen.Persistence.Contracts.ScheduledScans;
using TelleRen.Persistence.EntityFramework.Repositories;
using Xunit;

namespace TelleRen.Persistence.Tests;

public class ScheduledScanRepositoryTests
{
    [Fact]
    public async Task Schedule_IsEnabledDelayedEditedAndRun()
    {
        using var db = new TempDatabase();
        var repository = new ScheduledScanRepository(db.Options);
        var now = new DateTime(2025, 10, 1, 8, 0, 0);

        await repository.AddScheduledScan(new ScanSchedule { Type = ScanType.Quick, Days = "Mon,Wed", Hour = 9, Minute = 0 });
        var id = Assert.Single(await repository.GetScheduledScans()).Id;
        Assert.Single(await repository.GetDisabledScheduledScans());

        await repository.UpdateEnabledAtAndResetDelay(id, now);
        await repository.UpdateDelayedUntil(id, now.AddHours(2));
        await repository.UpdateScheduleDetails(id, ScanType.Full, "Fri", 14, 30);

        var schedule = Assert.Single(await repository.GetEnabledScheduledScans());
        Assert.Equal((ScanType.Full, "Fri", 14, 30), (schedule.Type, schedule.Days, schedule.Hour, schedule.Minute));
        Assert.Equal(now.AddHours(2), schedule.DelayedUntil);
        Assert.Single(await repository.GetScheduledScans(14, 30));

        await repository.UpdateLastTimeScheduledAndResetDelay(id, now.AddHours(2));
        schedule = await repository.GetScheduledScan(id);
        Assert.Null(schedule.DelayedUntil);
        Assert.Equal(now.AddHours(2), schedule.LastTimeScheduled);

        Assert.Equal(id, (await repository.DeleteScheduledScan(id)).Id);
        Assert.Equal(0, await repository.GetScheduledScansCount());
    }

    [Fact]
    public async Task EditingADelayedSchedule_KeepsTheShownTimeAndStoresTheNewOriginal()
    {
        using var db = new TempDatabase();
        var repository = new ScheduledScanRepository(db.Options);
        await repository.AddScheduledScan(new ScanSchedule
            { Type = ScanType.Quick, Days = "Mon", Hour = 11, Minute = 0, DelayHours = 2, OriginalHour = 9, OriginalMinute = 0 });
        var id = Assert.Single(await repository.GetScheduledScans()).Id;

        await repository.UpdateScheduleDetails(id, ScanType.Quick, "Mon", 14, 30);

        var schedule = await repository.GetScheduledScan(id);
        Assert.Equal((11, 0, 14, 30), (schedule!.Hour, schedule.Minute, schedule.OriginalHour, schedule.OriginalMinute));
    }
}
