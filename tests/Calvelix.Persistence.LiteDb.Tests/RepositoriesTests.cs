using Calvelix.Persistence.Contracts.RestrictionsData;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Persistence.LiteDb.Factories;
using Calvelix.Persistence.LiteDb.Options;
using Calvelix.Persistence.LiteDb.Repositories.Referral;
using Calvelix.Persistence.LiteDb.Repositories.RestrictionsData;
using Calvelix.Persistence.LiteDb.Repositories.VpnSessionAnalytics;
using Calvelix.Utilities.Cache;
using Calvelix.Utilities.FileSystem;
using LiteDB;
using Microsoft.Extensions.Caching.Memory;
using Xunit;

namespace Calvelix.Persistence.LiteDb.Tests;

public class RepositoriesTests : IDisposable
{
    private static readonly DateTime Start = new(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own directory, removed in
    /// Dispose.
    /// </summary>
    private readonly string _directory = Directory.CreateTempSubdirectory().FullName;

    private string _path => Path.Combine(_directory, "test.db");

    public void Dispose() => Directory.Delete(_directory, recursive: true);

    [Fact]
    public async Task Factory_EncryptsAPlainDatabaseAndKeepsItsData()
    {
        // Opened without a password, so this file starts out unencrypted.
        using (var plain = new LiteDatabase(ConnectionStringFactory.CreateConnectionString(_path, isShared: false)))
        {
            await new PortsDataRepository(plain).UpsertPortsData([new PortData { Port = 443, IsOpen = true }]);
        }

        // Given a password, CreateDirect opens the existing plain file, and the next assertion
        // shows its row survives.
        var options = new PersistenceOptions { DbFileName = _path, DbPassword = "secret", UseUtcDates = true, ConnectionCreationRetryCount = 1 };
        using (var repository = new PortsDataRepository(new DatabaseFactory(new FileSystemService()).CreateDirect(options)))
        {
            Assert.True(Assert.Single(await repository.GetPortsData()).IsOpen);
        }

        // Opening without the password now fails, which shows the file was encrypted.
        Assert.ThrowsAny<LiteException>(() =>
        {
            using var withoutPassword = new LiteDatabase(ConnectionStringFactory.CreateConnectionString(_path, isShared: false));
            return withoutPassword.GetCollectionNames().ToList();
        });
    }

    [Fact]
    public async Task SessionStatistics_GoFromInProgressToReadyToClaimedToDeleted()
    {
        using var repository = new VpnSessionAnalyticsRepository(new LiteDatabase(_path));
        await repository.AddStatistics(Session("old", Start));
        // "older" is created earliest, an hour before "old".
        await repository.AddStatistics(Session("older", Start.AddHours(-1)));
        await repository.AddStatistics(Session("current", Start.AddHours(1)));
        await repository.UpdateStatistics("current", s => s.Protocol = "WireGuard");

        // Every in-progress session but the named one becomes ready, here "old" and "older" (count
        // 2), stamped at Start+2h; "current" stays InProgress.
        await repository.UpdateInProgressStatisticsToReady("current", Start.AddHours(2));
        Assert.Equal(2, await repository.GetReadySessionAnalyticsCount());
        // A time of Start+1h is before the Start+2h ready stamp, so nothing is claimed; Start+3h
        // claims the earliest-created, "older".
        Assert.Null(await repository.GetReadyStatisticsWithUpdatedState(VpnStatisticsState.Synchronizing, Start.AddHours(1)));

        var claimed = await repository.GetReadyStatisticsWithUpdatedState(VpnStatisticsState.Synchronizing, Start.AddHours(3));
        Assert.Equal("older", claimed.SessionId);
        // A claimed session leaves the ready set: 2 becomes 1.
        Assert.Equal(1, await repository.GetReadySessionAnalyticsCount());

        await repository.UpdateStatisticsState("older", VpnStatisticsState.MarkedForDeletion);
        // Only records marked for deletion go; "old" stays ready and "current" in progress.
        await repository.DeleteStatisticsMarkedForDeletion();

        var left = (await repository.GetAllSessionAnalytics()).OrderBy(s => s.SessionId).ToList();
        Assert.Equal(new[] { "current", "old" }, left.Select(s => s.SessionId));
        // Ordered by id, "current" comes first; its Protocol update is kept and its state is
        // untouched.
        Assert.Equal("WireGuard", left[0].Data.Protocol);
        Assert.Equal(VpnStatisticsState.InProgress, left[0].State);
    }

    [Fact]
    public async Task CachedReferralData_IsReadAgainAfterAnUpsert()
    {
        using var innerCache = new MemoryCache(new MemoryCacheOptions());
        using var repository = new ReferralDataRepository(new LiteDatabase(_path));
        var cached = new ReferralDataRepositoryCacheDecorator(
            repository, new KeySafeMemoryCache<ReferralDataRepositoryCacheDecorator>(innerCache), TimeSpan.FromMinutes(5));

        await cached.UpsertReferralData("user", d => d with { Link = "first" });
        Assert.Equal("first", (await cached.GetReferralData("user")).Link);

        await cached.UpsertReferralData("user", d => d with { Link = "second", PossibleMonthPayout = 1 });
        var data = await cached.GetReferralData("user");
        Assert.Equal(("second", 1), (data.Link, data.PossibleMonthPayout));
    }

    private static VpnStatisticsModel<VpnSessionStatistics> Session(string id, DateTime createdOn) => new()
    {
        SessionId = id,
        Data = new VpnSessionStatistics { SessionId = id },
        State = VpnStatisticsState.InProgress,
        CreatedOn = createdOn,
    };
}
