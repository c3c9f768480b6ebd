using TelleRen.Persistence.Contracts.NetProtection;
using TelleRen.Persistence.Contracts.ProtectionHistory.Models;
using TelleRen.Persistence.EntityFramework.Repositories;
using Xunit;

namespace TelleRen.Persistence.Tests;

public class ProtectionHistoryRepositoryTests
{
    private static readonly DateTime Start = new(2025, 10, 1, 8, 0, 0, DateTimeKind.Utc);

    [Fact]
    public async Task AddedItems_AreReadBackNewestFirstWithTheirDetails()
    {
        using var db = new TempDatabase();
        var repository = new ProtectionHistoryRepository(db.Options);

        var added = await repository.AddProtectionHistoryItems(new[]
        {
            new ProtectionHistoryPendingItem
            {
                // Details depend on the type; a cancelled scan has none.
                Type = ProtectionHistoryItemType.ThreatFound,
                Time = Start,
                Details = new ThreatFoundProtectionHistoryDetails { ThreatId = 7, FileName = "eicar.com", ThreatPath = "/tmp/eicar.com", ThreatType = "Virus" }
            },
            new ProtectionHistoryPendingItem { Type = ProtectionHistoryItemType.ScanCancelled, Time = Start.AddMinutes(1) },
            new ProtectionHistoryPendingItem
            {
                Type = ProtectionHistoryItemType.MaliciousAddressBlocked,
                Time = Start.AddMinutes(2),
                Details = new MaliciousAddressBlockedProtectionHistoryDetails { Address = "bad.example", CategoryTypes = [WebContentCategory.Phishing] }
            }
        });

        // Ids are assigned on insert and returned with the added items.
        Assert.All(added, item => Assert.True(item.Id > 0));

        // A limit of 10 covers all three items.
        var items = await repository.GetProtectionHistoryItems(10);
        Assert.Equal(new[] { ProtectionHistoryItemType.MaliciousAddressBlocked, ProtectionHistoryItemType.ScanCancelled, ProtectionHistoryItemType.ThreatFound },
            items.Select(i => i.Type));

        // Items come back typed by their details; an item without details is a plain
        // ProtectionHistoryItem.
        var blocked = Assert.IsType<ProtectionHistoryItem<MaliciousAddressBlockedProtectionHistoryDetails>>(items[0]);
        Assert.Equal("bad.example", blocked.Details.Address);
        Assert.Equal(new[] { WebContentCategory.Phishing }, blocked.Details.CategoryTypes);
        Assert.IsType<ProtectionHistoryItem>(items[1]);
        var threat = Assert.IsType<ProtectionHistoryItem<ThreatFoundProtectionHistoryDetails>>(items[2]);
        // The details are compared by value against a fresh instance.
        Assert.Equal(new ThreatFoundProtectionHistoryDetails { ThreatId = 7, FileName = "eicar.com", ThreatPath = "/tmp/eicar.com", ThreatType = "Virus" }, threat.Details);
        Assert.Equal(Start, threat.Time);

        // The next page starts below the smallest id shown.
        var older = await repository.GetProtectionHistoryItemsFrom(items[1].Id, 10);
        // The id passed is excluded, so only the oldest item remains.
        Assert.Equal(items[2].Id, Assert.Single(older).Id);
    }

    [Fact]
    public async Task AnAntivirusInstalledItem_IsReadBack()
    {
        using var db = new TempDatabase();
        var repository = new ProtectionHistoryRepository(db.Options);
        await repository.AddProtectionHistoryItems(new[] { new ProtectionHistoryPendingItem { Type = ProtectionHistoryItemType.AntivirusInstalled, Time = Start } });

        var item = Assert.Single(await repository.GetAllProtectionHistoryItems());
        Assert.Equal((ProtectionHistoryItemType.AntivirusInstalled, Start), (item.Type, item.Time));
    }

    [Fact]
    public async Task Pruning_RemovesItemsPastTheAgeAndCountLimits()
    {
        using var db = new TempDatabase();
        var repository = new ProtectionHistoryRepository(db.Options);
        // One item per day, days 0 to 4.
        var added = await repository.AddProtectionHistoryItems(Enumerable.Range(0, 5).Select(i => new ProtectionHistoryPendingItem
        {
            Type = ProtectionHistoryItemType.UpdateFailed,
            Time = Start.AddDays(i)
        }).ToList());
        var ids = added.Select(i => i.Id).ToList();

        // Inclusive cutoff: days 0 and 1.
        Assert.Equal(ids.Take(2), (await repository.GetOlderThanDateItemIds(Start.AddDays(1))).OrderBy(id => id));

        // A limit of 4 with a batch of 1 keeps the newest 3.
        var excess = await repository.GetExcessItemIds(4, 1);
        // Five items less the three kept leaves days 0 and 1 as excess.
        Assert.Equal(ids.Take(2), excess.OrderBy(id => id));

        await repository.RemoveProtectionHistoryItems(excess);
        // What remains is listed newest first, hence the Reverse.
        Assert.Equal(ids.Skip(2).Reverse(), (await repository.GetAllProtectionHistoryItems()).Select(i => i.Id));
    }
}
