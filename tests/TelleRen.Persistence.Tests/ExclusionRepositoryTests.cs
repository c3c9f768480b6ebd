using TelleRen.Persistence.Contracts.Exclusions;
using TelleRen.Persistence.EntityFramework.Repositories;
using Xunit;

namespace TelleRen.Persistence.Tests;

/// <summary>
/// Scan exclusions are keyed by path without regard to case; web exclusions by URL and type.
/// </summary>
public class ExclusionRepositoryTests
{
    [Fact]
    public async Task ScanExclusions_AreAddedWithoutDuplicatesListedUpdatedAndRemoved()
    {
        using var db = new TempDatabase();
        var repository = new ScanExclusionRepository(db.Options);

        await repository.AddExclusions(new[]
        {
            new Exclusion { FilePath = "/home/user/tools", FileName = "tools" },
            new Exclusion { FilePath = "/home/user/game.exe", FileName = "game.exe" }
        });

        // A path that differs only in case is already excluded, so only the new one is added.
        var added = await repository.AddExclusions(new[]
        {
            new Exclusion { FilePath = "/HOME/USER/TOOLS", FileName = "TOOLS" },
            new Exclusion { FilePath = "/opt/app", FileName = "app" }
        });
        // Only the entries actually inserted are returned.
        Assert.Equal("/opt/app", Assert.Single(added).FilePath);

        // False means an existing path was updated; true means a new one was added.
        Assert.False(await repository.AddOrUpdateExclusion(new Exclusion { FilePath = "/opt/app", FileName = "renamed" }));
        Assert.True(await repository.AddOrUpdateExclusion(new Exclusion { FilePath = "/srv", FileName = "srv" }));

        await repository.RemoveExclusion("/home/user/game.exe");

        var exclusions = await repository.GetExclusions();
        // The stored order is not relied on, so the paths are sorted before comparing.
        Assert.Equal(new[] { "/home/user/tools", "/opt/app", "/srv" }, exclusions.Select(e => e.FilePath).OrderBy(p => p));
        Assert.Equal("renamed", exclusions.Single(e => e.FilePath == "/opt/app").FileName);
        Assert.Equal(3, await repository.GetCount());
    }

    [Fact]
    public async Task WebExclusions_AreMatchedByUrlAndTypeAndRemovedById()
    {
        using var db = new TempDatabase();
        var repository = new WebExclusionRepository(db.Options);

        var added = await repository.AddExclusion(new WebExclusion { Url = "example.org", Domain = "example.org", Type = WebExclusionType.Domain });

        Assert.True(await repository.Exists(new WebExclusion { Url = "example.org", Type = WebExclusionType.Domain }));
        // The same URL with another type does not match.
        Assert.False(await repository.Exists(new WebExclusion { Url = "example.org", Type = WebExclusionType.Url }));
        Assert.Equal(WebExclusionType.Domain, Assert.Single(await repository.GetExclusions()).Type);

        // Removal by id returns the entry that was removed.
        var removed = await repository.RemoveExclusion(added.Id);
        Assert.Equal("example.org", removed.Url);
        Assert.Equal(0, await repository.GetCount());
    }
}
