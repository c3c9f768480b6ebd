using Autofac;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Requests;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Features.ScheduledScans.Hubs;
using Calvelix.AntivirusService.Features.ScheduledScans.Jobs.Data;
using Calvelix.Utilities.Timing;
using MediatR;
using Quartz;
using Quartz.Impl;
using TelleRen.Persistence.Contracts.ScheduledScans;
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
        // Picked by its days, since the shared database also holds other tests' schedules.
        var id = (await hub.GetScheduledScans()).ScheduledScans
            .Single(s => s.Days.SequenceEqual([DayOfWeek.Monday, DayOfWeek.Thursday])).Id;

        // Thursday 17 December 2026, local time.
        Assert.Equal(Local(2026, 12, 17, 14, 30), await NextStart(id, Local(2026, 12, 17, 9, 0)));
        // At exactly 14:30 on Thursday the next start is Monday, because it must lie strictly
        // after now.
        Assert.Equal(Local(2026, 12, 21, 14, 30), await NextStart(id, Local(2026, 12, 17, 14, 30)));
        // From Friday morning the next of Monday and Thursday is Monday 21 December.
        Assert.Equal(Local(2026, 12, 21, 14, 30), await NextStart(id, Local(2026, 12, 18, 8, 0)));
    }

    /// <summary>
    /// At UTC−5, a Thursday 20:00 scan postponed by an hour at 19:55 runs at 21:00 that Thursday.
    /// </summary>
    [Fact]
    public async Task Postponing_a_scheduled_scan_keeps_it_on_the_same_local_evening()
    {
        var zone = Environment.GetEnvironmentVariable("TZ");
        // Etc/GMT+5 is UTC−5, because the sign is inverted in these zone names. ClearCachedData
        // makes TimeZoneInfo.Local read the new zone.
        Environment.SetEnvironmentVariable("TZ", "Etc/GMT+5");
        TimeZoneInfo.ClearCachedData();
        try
        {
            // Thursday 17 December 2026, created in the morning and postponed at 19:55.
            await using var morning = At(new DateTimeOffset(2026, 12, 17, 9, 0, 0, TimeSpan.FromHours(-5)));
            // The hub is built on the scope's mediator so its handlers see that scope's
            // FixedClock.
            var hub = new ScheduledScanHub(morning.Resolve<IMediator>());
            await hub.CreateScheduledScan(new CreateScheduledScanRequest { Type = ScanType.Full, Days = [DayOfWeek.Thursday], Hour = 20, Minute = 0 });
            var id = (await hub.GetScheduledScans()).ScheduledScans.Single(s => s.Days.SequenceEqual([DayOfWeek.Thursday])).Id;

            await using var evening = At(new DateTimeOffset(2026, 12, 17, 19, 55, 0, TimeSpan.FromHours(-5)));
            await new ScheduledScanHub(evening.Resolve<IMediator>()).DelayScheduledScan(id, TimeSpan.FromHours(1));

            var delayedUntil = (await evening.Resolve<IScheduledScanRepository>().GetScheduledScan(id)).DelayedUntil;
            // Stored as UTC: Thursday 21:00 at UTC−5.
            Assert.Equal(new DateTime(2026, 12, 18, 2, 0, 0), delayedUntil);
        }
        finally
        {
            // Restores the machine zone so later tests in the collection see it again.
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
    }

    [Fact]
    public async Task Turning_all_scheduled_scans_off_removes_their_jobs_from_the_scheduler()
    {
        var hub = _host.Container.Resolve<ScheduledScanHub>();
        await hub.CreateScheduledScan(new CreateScheduledScanRequest { Type = ScanType.Quick, Days = [DayOfWeek.Saturday], Hour = 3, Minute = 15 });
        var id = (await hub.GetScheduledScans()).ScheduledScans.Single(s => s.Days.SequenceEqual([DayOfWeek.Saturday])).Id;
        // The key is the job data type's name plus the scan id.
        var job = new JobKey($"{nameof(StartScheduledScanJobData)}_{id}");
        // Exactly one live scheduler must hold the job; CheckExists is awaited through Result
        // inside the predicate.
        var scheduler = Assert.Single(await new StdSchedulerFactory().GetAllSchedulers(), s => s.CheckExists(job).Result);

        await hub.ConfigureStartup(false);

        Assert.False(await scheduler.CheckExists(job));
    }

    private async Task<DateTimeOffset?> NextStart(int scheduledScanId, DateTimeOffset now)
    {
        // The clock registered in the child scope overrides ITimeProvider for this scope only.
        await using var scope = _host.Container.BeginLifetimeScope(b => b.RegisterInstance(new FixedClock(now)).As<ITimeProvider>());
        return await new ScheduledScanHub(scope.Resolve<IMediator>()).GetNextScheduleTime(scheduledScanId);
    }

    private ILifetimeScope At(DateTimeOffset now) =>
        _host.Container.BeginLifetimeScope(b => b.RegisterInstance(new FixedClock(now)).As<ITimeProvider>());

    private static DateTimeOffset Local(int year, int month, int day, int hour, int minute)
    {
        var time = new DateTime(year, month, day, hour, minute, 0, DateTimeKind.Local);
        // Uses the machine zone's offset on that date, so daylight saving is taken into account.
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
