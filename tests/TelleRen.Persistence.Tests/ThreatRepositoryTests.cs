using TelleRen.Persistence.Contracts.Quarantine;
using TelleRen.Persistence.Contracts.Scanning;
using TelleRen.Persistence.EntityFramework.Repositories;
using Xunit;

namespace TelleRen.Persistence.Tests;

public class ThreatRepositoryTests
{
    private static readonly DateTime Now = new(2025, 10, 1, 8, 0, 0, DateTimeKind.Utc);

    [Fact]
    public async Task FoundThreats_AreListedWithTheirScanUntilResolved()
    {
        using var db = new TempDatabase();
        var scans = new ScanRepository(new FixedTimeProvider(Now), db.Options);
        var threats = new ThreatRepository(db.Options, scans);

        var quickScanId = await scans.AddScan(ScanType.Quick, scheduleId: 3, Now);
        var realtimeScanId = await scans.EnsureRealtimeScanExists();
        Assert.Equal(realtimeScanId, await scans.EnsureRealtimeScanExists());

        await threats.AddThreat(new Threat { ScanId = quickScanId, FoundDate = Now, Name = "EICAR", Path = "/tmp/eicar.com", Type = "Virus", QuarantineItemId = "q1" });
        await threats.AddThreat(new Threat { ScanId = realtimeScanId, FoundDate = Now, Name = "Pua", Path = "/tmp/pua.exe", Type = "PUA" });

        var details = await threats.GetAllUnresolvedThreatsWithDetails();
        var quick = details.Single(d => d.Path == "/tmp/eicar.com");
        Assert.Equal(ScanType.Quick, quick.ScanType);
        Assert.True(quick.IsScanScheduled);
        Assert.Equal(ScanType.RealtimeProtection, details.Single(d => d.Path == "/tmp/pua.exe").ScanType);
        Assert.Equal(1, await threats.CountUnresolvedRealtimeProtectionThreats());

        var statistics = await scans.GetScanStatistics(quickScanId);
        Assert.Equal(1, statistics.TotalThreatsFound);
        Assert.Equal(1, statistics.TotalThreatsByType["Virus"]);

        await threats.SetMarkedForDeletionForAllUnresolvedThreats(true);
        var toResolve = await threats.GetThreatsToResolve();
        Assert.Equal(2, toResolve.Count);

        foreach (var threat in toResolve)
        {
            threat.Status = ThreatStatus.Resolved;
            threat.ResolveAction = ThreatResolveAction.Delete;
        }
        await threats.UpdateMultiple(toResolve.ToArray());

        Assert.False(await threats.HasUnresolvedThreats());
        Assert.Empty(await threats.GetThreatsToResolve());
        Assert.Equal(ThreatResolveAction.Delete, (await threats.GetThreat(toResolve[0].Id)).ResolveAction);
        Assert.Equal(new[] { "q1" }, await threats.GetThreatQuarantineIds());
    }

    [Fact]
    public async Task GetThreatByPath_ReturnsTheLatestUnresolvedThreatOrNull()
    {
        using var db = new TempDatabase();
        var threats = new ThreatRepository(db.Options, new ScanRepository(new FixedTimeProvider(Now), db.Options));
        await threats.AddThreat(new Threat { FoundDate = Now, Name = "Old", Path = "/tmp/a.exe", Type = "Virus" });
        await threats.AddThreat(new Threat { FoundDate = Now, Name = "New", Path = "/tmp/a.exe", Type = "Virus" });

        Assert.Equal("New", (await threats.GetThreat("/tmp/a.exe")).Name);
        Assert.Null(await threats.GetThreat("/tmp/b.exe"));
    }
}
