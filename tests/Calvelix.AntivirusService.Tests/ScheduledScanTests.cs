using Autofac;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Requests;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Features.ScheduledScans.Hubs;
using Calvelix.Utilities.Timing;
using MediatR;
using Xunit;

namespace Calvelix.AntivirusService.Tests;

[Collection(ServiceCollection.Name)]
public class ScheduledScanTests
{
    private readonly ServiceHost _host;

    public ScheduledScanTests(ServiceHost host)
    {
        _host = host;
    }

    /// <summary>
    /// A schedule's hour and minute are local time on the given days; the next start is the first
    /// of them strictly after now.
    /// </summary>
    [Fact]
    public async Task Next_start_of_a_scheduled_scan_is_its_next_day_and_time_after_now()
    {
        var hub = _host.Container.Resolve<ScheduledScanHub>();
        await hub.CreateScheduledScan(new CreateScheduledScanRequest
        {
            Type = ScanType.Quick, Days = [DayOfWeek.Monday, DayOfWeek.Thursday], Hour = 14, Minute = 30
        });
        var id = (await hub.GetScheduledScans()).ScheduledScans
            .Single(s => s.Days.SequenceEqual([DayOfWeek.Monday, DayOfWeek.Thursday])).Id;

        // Thursday 17 December 2026, local time.
        Assert.Equal(Local(2026, 12, 17, 14, 30), await NextStart(id, Local(2026, 12, 17, 9, 0)));
        Assert.Equal(Local(2026, 12, 21, 14, 30), await NextStart(id, Local(2026, 12, 17, 14, 30)));
        Assert.Equal(Local(2026, 12, 21, 14, 30), await NextStart(id, Local(2026, 12, 18, 8, 0)));
    }

    private async Task<DateTimeOffset?> NextStart(int scheduledScanId, DateTimeOffset now)
    {
        await using var scope = _host.Container.BeginLifetimeScope(b => b.RegisterInstance(new FixedClock(now)).As<ITimeProvider>());
        return await new ScheduledScanHub(scope.Resolve<IMediator>()).GetNextScheduleTime(scheduledScanId);
    }

    private static DateTimeOffset Local(int year, int month, int day, int hour, int minute)
    {
        var time = new DateTime(year, month, day, hour, minute, 0, DateTimeKind.Local);
        return new DateTimeOffset(time, TimeZoneInfo.Local.GetUtcOffset(time));
    }

    private sealed class FixedClock(DateTimeOffset now) : ITimeProvider
    {
        public DateTime Now() => now.LocalDateTime;
        public DateTime NowUtc() => now.UtcDateTime;
        public DateTimeOffset NowUtcWithOffset() => now.ToUniversalTime();
        public DateTime Today() => now.LocalDateTime.Date;
        public DateTime UnixStartTime() => DateTime.UnixEpoch;
    }
}
